/*
 * Shows the IIS web sites held by an IIsAdministrator in a list and a tray menu, and lets the user
 * start, stop, create and delete them or restart IIS. Each action that changes a site ends in
 * RefreshSites, which rebuilds the list from the administrator's WebSites collection and rewrites
 * the status bar. The administrator's started and stopped events trigger the same rebuild.
 * Starting a site from the Start button, a double-click or the tray menu first stops the active
 * site, so one site runs at a time. During an IIS restart the window is hidden, and the tray icon
 * loses its menu and double-click until the background restart calls back.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using IIsAdmin;

namespace IIsAdmin
{
	public class IIsMainWindow : System.Windows.Forms.Form
	{
		/// <summary>
		/// Source of site data for the list, the tray menu and the status bar; it is supplied by
		/// the caller, which keeps ownership of it.
		/// </summary>
		private IIsAdministrator _iisAdministrator;
		private System.Windows.Forms.ListView _listView;
		private System.Windows.Forms.StatusBar _statusBar;
		private System.Windows.Forms.StatusBarPanel statusBarPanel3;
		private System.Windows.Forms.StatusBarPanel statusBarPanel4;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.Button _buttonRefresh;
		private System.Windows.Forms.Button _buttonStart;
		private System.Windows.Forms.Button _buttonStop;
		private System.Windows.Forms.Button _buttonCreate;
		private System.Windows.Forms.Button _buttonDelete;
		private System.Windows.Forms.Button _buttonRestartIIS;
		private System.Windows.Forms.Button _buttonOpenIIS;
		private System.Windows.Forms.NotifyIcon _notifyIcon;
		/// <summary>
		/// Left empty here; ContextMenuTray_Popup fills it each time it opens, and it is detached
		/// from the icon during an IIS restart.
		/// </summary>
		private System.Windows.Forms.ContextMenu _contextMenuTray;
		private System.ComponentModel.IContainer components;

		public IIsMainWindow(IIsAdministrator iisAdministrator)
		{
			// Everything below uses the controls that InitializeComponent creates, so that call
			// must come first.
			InitializeComponent();

			// configure the resize handling
			this.Resize += new EventHandler(IIsMainWindow_Resize);

			// setup server and web site event handlers
			_iisAdministrator = iisAdministrator;
			// A site start reported by the administrator rebuilds the list and selects the started
			// site; a stop only rebuilds it.
			_iisAdministrator.WebSiteStarted += new IIsWebSiteEventHandler(WebSite_Started);
			_iisAdministrator.WebSiteStopped += new IIsWebSiteEventHandler(WebSite_Stopped);

			// init UI settings
			_listView.CheckBoxes = false;
			// The designer turns CheckBoxes on and this line turns it off again; a row for a
			// started site is still drawn bold by its own constructor.
			_listView.MultiSelect = false;

			// setup UI event handlers
			_listView.ItemCheck += new ItemCheckEventHandler(ListView_ItemChecked);
			_listView.SelectedIndexChanged += new EventHandler(ListView_SelectedItemIndexChanged);
			_listView.DoubleClick += new EventHandler(ListView_DoubleClick);
			_buttonRefresh.Click += new EventHandler(ButtonRefresh_Clicked);
			_buttonStart.Click += new EventHandler(ButtonStart_Clicked);
			_buttonStop.Click += new EventHandler(ButtonStop_Clicked);
			_buttonCreate.Click += new EventHandler(ButtonCreate_Clicked);
			_buttonDelete.Click += new EventHandler(ButtonDelete_Clicked);
			_buttonRestartIIS.Click += new EventHandler(ButtonRestartIIs_Clicked);
			_buttonOpenIIS.Click += new EventHandler(ButtonOpenIIs_Clicked);
			// This handler fills the tray menu each time it pops up.
			_contextMenuTray.Popup += new EventHandler(ContextMenuTray_Popup);

			// display initial data
			ConfigureNotifyIcon(true);
		}
		#region Disposal Logic

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(IIsMainWindow));
			this._listView = new System.Windows.Forms.ListView();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this._buttonRefresh = new System.Windows.Forms.Button();
			this._buttonStart = new System.Windows.Forms.Button();
			this._buttonStop = new System.Windows.Forms.Button();
			this._buttonCreate = new System.Windows.Forms.Button();
			this._buttonDelete = new System.Windows.Forms.Button();
			this._buttonRestartIIS = new System.Windows.Forms.Button();
			this._buttonOpenIIS = new System.Windows.Forms.Button();
			this._statusBar = new System.Windows.Forms.StatusBar();
			this.statusBarPanel3 = new System.Windows.Forms.StatusBarPanel();
			this.statusBarPanel4 = new System.Windows.Forms.StatusBarPanel();
			this._contextMenuTray = new System.Windows.Forms.ContextMenu();
			this._notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel4)).BeginInit();
			this.SuspendLayout();
			// 
			// _listView
			// 
			this._listView.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this._listView.CheckBoxes = true;
			this._listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.columnHeader2,
																						this.columnHeader1});
			this._listView.FullRowSelect = true;
			this._listView.Location = new System.Drawing.Point(8, 8);
			this._listView.Name = "_listView";
			this._listView.Size = new System.Drawing.Size(232, 168);
			this._listView.TabIndex = 0;
			this._listView.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Name";
			this.columnHeader2.Width = 180;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Index";
			this.columnHeader1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.columnHeader1.Width = 47;
			// 
			// _buttonRefresh
			// 
			this._buttonRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._buttonRefresh.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._buttonRefresh.Location = new System.Drawing.Point(248, 8);
			this._buttonRefresh.Name = "_buttonRefresh";
			this._buttonRefresh.TabIndex = 1;
			this._buttonRefresh.Text = "Refresh";
			// 
			// _buttonStart
			// 
			this._buttonStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._buttonStart.Enabled = false;
			this._buttonStart.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._buttonStart.Location = new System.Drawing.Point(248, 32);
			this._buttonStart.Name = "_buttonStart";
			this._buttonStart.TabIndex = 2;
			this._buttonStart.Text = "Start";
			// 
			// _buttonStop
			// 
			this._buttonStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._buttonStop.Enabled = false;
			this._buttonStop.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._buttonStop.Location = new System.Drawing.Point(248, 56);
			this._buttonStop.Name = "_buttonStop";
			this._buttonStop.TabIndex = 3;
			this._buttonStop.Text = "Stop";
			// 
			// _buttonCreate
			// 
			this._buttonCreate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._buttonCreate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._buttonCreate.Location = new System.Drawing.Point(248, 80);
			this._buttonCreate.Name = "_buttonCreate";
			this._buttonCreate.TabIndex = 4;
			this._buttonCreate.Text = "Create";
			// 
			// _buttonDelete
			// 
			this._buttonDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._buttonDelete.Enabled = false;
			this._buttonDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._buttonDelete.Location = new System.Drawing.Point(248, 104);
			this._buttonDelete.Name = "_buttonDelete";
			this._buttonDelete.TabIndex = 5;
			this._buttonDelete.Text = "Delete";
			// 
			// _buttonRestartIIS
			// 
			this._buttonRestartIIS.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._buttonRestartIIS.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._buttonRestartIIS.Location = new System.Drawing.Point(248, 128);
			this._buttonRestartIIS.Name = "_buttonRestartIIS";
			this._buttonRestartIIS.TabIndex = 6;
			this._buttonRestartIIS.Text = "Restart IIS";
			// 
			// _buttonOpenIIS
			// 
			this._buttonOpenIIS.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._buttonOpenIIS.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._buttonOpenIIS.Location = new System.Drawing.Point(248, 152);
			this._buttonOpenIIS.Name = "_buttonOpenIIS";
			this._buttonOpenIIS.TabIndex = 7;
			this._buttonOpenIIS.Text = "Open IIS";
			// 
			// _statusBar
			// 
			this._statusBar.Location = new System.Drawing.Point(0, 184);
			this._statusBar.Name = "_statusBar";
			this._statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						  this.statusBarPanel3,
																						  this.statusBarPanel4});
			this._statusBar.ShowPanels = true;
			this._statusBar.Size = new System.Drawing.Size(328, 22);
			this._statusBar.TabIndex = 8;
			// 
			// statusBarPanel4
			// 
			this.statusBarPanel4.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusBarPanel4.Width = 212;
			// 
			// _notifyIcon
			// 
			this._notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("_notifyIcon.Icon")));
			this._notifyIcon.Text = "";
			this._notifyIcon.Visible = true;
			// 
			// IIsMainWindow
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(328, 206);
			this.Controls.Add(this._buttonOpenIIS);
			this.Controls.Add(this._buttonRestartIIS);
			this.Controls.Add(this._buttonDelete);
			this.Controls.Add(this._buttonCreate);
			this.Controls.Add(this._buttonStop);
			this.Controls.Add(this._buttonStart);
			this.Controls.Add(this._buttonRefresh);
			this.Controls.Add(this._listView);
			this.Controls.Add(this._statusBar);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(336, 240);
			this.Name = "IIsMainWindow";
			this.Text = "IIsAdmin.NET 1.1";
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel4)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion


		#region Event Override Methods

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Shows the sites the administrator already holds without querying IIS again;
			// OnActivated is the one that re-queries.
			RefreshSites(false);
		}

		/// <summary>
		/// Each activation re-queries IIS, so state changes made elsewhere appear whenever the
		/// window regains focus.
		/// </summary>
		protected override void OnActivated(EventArgs e)
		{
			// update the list so the most current status is presented
			RefreshSites(true);
			
			base.OnActivated (e);
		}

		/// <summary>
		/// Hides the tray icon before the form closes.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			// hide the notification tray
			_notifyIcon.Visible = false;
			base.OnClosing (e);
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// Unchecks every checked item except checkedItem, so at most one item stays checked.
		/// </summary>
		private void UncheckAllOtherItems(IIsWebSiteListViewItem checkedItem)
		{
			foreach (IIsWebSiteListViewItem item in _listView.Items)
			{
				if (item != checkedItem &&
					item.Checked == true)
				{
					item.Checked = false;
				}
			}
		}

		private void RefreshSites(bool refreshSites)
		{
			// Rebuilds the list without selecting a row afterwards, because selectSite is false
			// and so the 0 is never used.
			RefreshSites(refreshSites, false, 0);
		}

		/// <summary>
		/// When refreshSites is true, IIS is queried first; otherwise the current collection is
		/// redrawn. When selectSite is true, the row whose WebSite.Index equals siteIndex is
		/// selected after the rebuild; for example, siteIndex 3 selects the row showing Index 3.
		/// </summary>
		private void RefreshSites(bool refreshSites, bool selectSite, int siteIndex)
		{
			try
			{
				_listView.BeginUpdate();
				// All old rows are discarded, so no row reference survives a refresh, and callers
				// identify a site by its Index.
				_listView.Items.Clear();
				// Panel 0 holds the site count and panel 1 the active site; both are blanked
				// first, so a rebuild that fails leaves them empty.
				ResetStatusBar();

				// refresh the web sites
				if (refreshSites)
				{
					_iisAdministrator.RefreshWebSites();
				}

				// create items and add to list view
				IIsWebSiteListViewItem[] items = 
					new IIsWebSiteListViewItem[_iisAdministrator.WebSites.Count];
				for (int i=0; i < items.Length; i++)
				{
					items[i] = new IIsWebSiteListViewItem(_iisAdministrator.WebSites[i]);
				}
				_listView.Items.AddRange(items);
				
				// update status bar
				DisplayStartedSiteInStatusBar(_iisAdministrator.WebSites.ActiveWebSite);
				
				DisplayWebSiteCount(_iisAdministrator.WebSites.Count);

			}
			catch (Exception ex)
			{
				// Failures go only to debug output, and the user sees no message.
				System.Diagnostics.Debug.WriteLine(ex);
			}
			finally
			{
				// This runs even after a failure, so each BeginUpdate is paired with an EndUpdate;
				// selection waits until the rows are in the list.
				_listView.EndUpdate();
				
				// look up index of new Site and select it if requested
				if (selectSite)
				{
					foreach (IIsWebSiteListViewItem item in _listView.Items)
					{
						if (item.WebSite.Index == siteIndex)
						{
							_listView.Focus();
							// Selecting the row raises SelectedIndexChanged, which sets the Start,
							// Stop and Delete buttons for it.
							item.Selected = true;
							break;
						}
					}
				}
			}
		}
		
		private void ResetStatusBar()
		{
			_statusBar.Panels[0].Text = null;
			_statusBar.Panels[1].Text = null;
		}
		
		private void DisplayWebSiteCount(int count)
		{
			_statusBar.Panels[0].Text = 
				string.Format("{0} web sites", count);
		}
		
		private void DisplayStartedSiteInStatusBar(IIsWebSite site)
		{
			if (site != null)
			{
				_statusBar.Panels[1].Text = string.Format("Active Site: {0}", site.Name);
			}
			else
			{
				_statusBar.Panels[1].Text = "Active Site: None";
			}
		}
		
		#endregion

		#region Web Site Event Handlers
		
		private void WebSite_Started(object sender, IIsWebSiteEventArgs e)
		{
			// The Index is passed because the rebuild replaces every row, so the new row has to be
			// found by Index.
			RefreshSites(true, true, e.WebSite.Index);
		}
		
		private void WebSite_Stopped(object sender, IIsWebSiteEventArgs e)
		{
			RefreshSites(true);
		}
		
		#endregion

		#region Notification Tray Handling
		
		private void IIsMainWindow_Resize(object sender, EventArgs e)
		{
			// A minimized window drops its taskbar button; it comes back through the tray icon or
			// the tray menu, which call Restore.
			if (this.WindowState == FormWindowState.Minimized)
				this.ShowInTaskbar = false;
		}

		/// <summary>
		/// Double-clicking a row toggles its site through ToggleSiteState, as the tray menu does.
		/// </summary>
		private void ListView_DoubleClick(object sender, EventArgs e)
		{
			IIsWebSiteListViewItem item = _listView.SelectedItems[0] as IIsWebSiteListViewItem;
			if (item != null) ToggleSiteState(item.WebSite);
		}

		/// <summary>
		/// Rebuilds the menu on every popup so it matches the current sites: one item per site, a
		/// separator, then three tool items, which makes seven items for three sites. The active
		/// site's item is checked, matched by Index.
		/// </summary>
		private void ContextMenuTray_Popup(object sender, EventArgs e)
		{
			try
			{
				// clear items
				_contextMenuTray.MenuItems.Clear();

				// add web sites menu items
				IIsWebSite activeWebSite = _iisAdministrator.WebSites.ActiveWebSite;
				for (int i=0; i < _iisAdministrator.WebSites.Count; i++)
				{
					IIsWebSiteMenuItem tempMenuItem =
						new IIsWebSiteMenuItem(_iisAdministrator.WebSites[i],
						new EventHandler(ContextMenuTrayWebSite_Clicked));

					_contextMenuTray.MenuItems.Add(tempMenuItem);
					tempMenuItem.Checked = 
						(activeWebSite != null && tempMenuItem.WebSite.Index == activeWebSite.Index);
				}
				
				// add tool items
				_contextMenuTray.MenuItems.Add(
					new MenuItem("-"));
				_contextMenuTray.MenuItems.Add(
					new MenuItem("Restart IIS", new EventHandler(ContextMenuTrayRestartIIs_Clicked)));
				_contextMenuTray.MenuItems.Add(
					new MenuItem("Open IIS", new EventHandler(ContextMenuTrayOpenIIs_Clicked)));
				_contextMenuTray.MenuItems.Add(
					new MenuItem("Open IIsAdmin.NET", new EventHandler(ContextMenuTrayOpenIIsAdmin_Clicked)));
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.Write(ex);
				// Unlike RefreshSites, a failure here is also shown to the user.
				ExceptionUtilities.DisplayException(ex);
			}
		}
		
		private void ContextMenuTrayRestartIIs_Clicked(object sender, EventArgs e)
		{
			BeginRestartIIs();
		}

		private void ContextMenuTrayOpenIIs_Clicked(object sender, EventArgs e)
		{
			IIsAdministrator.OpenIIsManagementConsole();
		}

		private void ContextMenuTrayOpenIIsAdmin_Clicked(object sender, EventArgs e)
		{
			// restore the window; one hidden from the taskbar is minimized, whatever WindowState says
			if (this.WindowState == FormWindowState.Minimized || !this.ShowInTaskbar)
				this.Restore();
			// show the window
			else
				this.Focus();
		}
		
		private void ContextMenuTrayWebSite_Clicked(object sender, EventArgs e)
		{
			// The cast holds because only site menu items are given this handler.
			IIsWebSiteMenuItem item = (IIsWebSiteMenuItem)sender;
			ToggleSiteState(item.WebSite);
		}

		/// <summary>
		/// Stops the active site, then starts site unless site is the one just stopped. For
		/// example, with site 1 active: clicking site 2 stops 1 and starts 2, and clicking site 1
		/// only stops it. With no active site, the clicked site is started.
		/// </summary>
		private void ToggleSiteState(IIsWebSite site)
		{
			IIsWebSite activeSite = _iisAdministrator.WebSites.ActiveWebSite;
			if (activeSite != null) activeSite.Stop();
			if (activeSite == null || site.Index != activeSite.Index) site.Start();
		}

		private void NotifyIcon_DoubleClick(object sender, EventArgs e)
		{
			// restore the window
			this.Restore();
		}
		
		#endregion

		#region Restore Behavioral Code

		/// <summary>
		/// ShowInTaskbar is set back first, which undoes the Resize handler, and then the window
		/// leaves the minimized state.
		/// </summary>
		private void Restore()
		{
			this.ShowInTaskbar = true;
			this.WindowState = FormWindowState.Normal;
		}
		#endregion

		#region Control Event Handlers
		/// <summary>
		/// Acts as a 'radio button-like' selection mechanisim.
		/// Only one Item can be checked at a time.
		/// </summary>
		private void ListView_ItemChecked(object sender, ItemCheckEventArgs e)
		{
			// check the item, then uncheck all others
			if (e.NewValue == CheckState.Checked)
			{
				// e.Index points into the current rows; a row that is not a site item is ignored.
				IIsWebSiteListViewItem item = _listView.Items[e.Index] as IIsWebSiteListViewItem;
				if (item != null)
				{
					item.MakeBold(true);
					UncheckAllOtherItems(item);
				}
			}
			// uncheck the item
			else if (e.NewValue == CheckState.Unchecked)
			{
				IIsWebSiteListViewItem item = _listView.Items[e.Index] as IIsWebSiteListViewItem;
				if (item != null)
				{
					item.MakeBold(false);
				}
			}
		}


		/// <summary>
		/// Compares by object reference, not by Index, and returns null when no row holds that site
		/// object.
		/// </summary>
		private IIsWebSiteListViewItem LookupItemForWebSite(IIsWebSite site)
		{
			foreach (IIsWebSiteListViewItem item in _listView.Items)
			{
				if (item.WebSite == site)
				{
					return item;
				}
			}
			return null;
		}
		
		/// <summary>
		/// IsActive asks the server for the state. Start is enabled for any state other than
		/// Started, Stop only for Started, and Delete for any selection.
		/// </summary>
		private void ListView_SelectedItemIndexChanged(object sender, EventArgs e)
		{
			if (_listView.SelectedItems.Count > 0)
			{
				// Define a local item
				IIsWebSiteListViewItem item = _listView.SelectedItems[0] as IIsWebSiteListViewItem;
				
				// based upon the selection state of the item, set button enabled state
				_buttonStart.Enabled = !(item.WebSite.IsActive);
				_buttonStop.Enabled = item.WebSite.IsActive;
				_buttonDelete.Enabled = true;
				
			}
			else
			{
				_buttonStart.Enabled = false;
				_buttonStop.Enabled = false;
				_buttonDelete.Enabled = false;
			}
		}
		
		private void ButtonRefresh_Clicked(object sender, EventArgs e)
		{
			RefreshSites(true);
		}
		
		private void ButtonStart_Clicked(object sender, EventArgs e)
		{
			if (_listView.SelectedItems.Count > 0)
			{
				// Define a local item
				IIsWebSiteListViewItem item = _listView.SelectedItems[0] as IIsWebSiteListViewItem;

				// stop the currently active site
				IIsWebSite activeSite = _iisAdministrator.WebSites.ActiveWebSite;
				// Stopping the active site first keeps one site running; if the selected site is
				// the active one, it is stopped and then started again.
				if (activeSite != null) activeSite.Stop();

				// start the requested site
				item.WebSite.Start();
			}
		}
		private void ButtonStop_Clicked(object sender, EventArgs e)
		{
			if (_listView.SelectedItems.Count > 0)
			{
				// Define a local item
				IIsWebSiteListViewItem item = _listView.SelectedItems[0] as IIsWebSiteListViewItem;
				item.WebSite.Stop();
			}
		}
		
		private void ButtonCreate_Clicked(object sender, EventArgs e)
		{
			// The dialog is disposed as soon as it closes, and the sites are re-queried only on an
			// OK result.
			IIsCreateSiteWindow window = new IIsCreateSiteWindow();
			DialogResult result = window.ShowDialog(this);
			window.Dispose();
			if (result == DialogResult.OK)
			{
				RefreshSites(true);
			}
		}
		
		private void ButtonDelete_Clicked(object sender, EventArgs e)
		{
			if (_listView.SelectedItems.Count > 0)
			{
				// Define a local item
				IIsWebSiteListViewItem item = _listView.SelectedItems[0] as IIsWebSiteListViewItem;
				
				DialogResult result = 		MessageBox.Show("Are you sure you want to delete this site?", 
					"Deletion Confirmation", 
					MessageBoxButtons.YesNo, 
					MessageBoxIcon.Question);
				
				if (result == DialogResult.Yes)
				{
					// Delete stops the site before removing it; the re-query that follows drops
					// its row.
					item.WebSite.Delete();
					RefreshSites(true);
				}
			}
		}
		
		private void ButtonRestartIIs_Clicked(object sender, EventArgs e)
		{
			BeginRestartIIs();
		}
		
		private void ButtonOpenIIs_Clicked(object sender, EventArgs e)
		{
			IIsAdministrator.OpenIIsManagementConsole();
		}

		#endregion

		#region Notification Tray Support Methods

		/// <summary>
		/// Hides a visible window and turns the tray icon into a status label with no menu. It then
		/// runs IIsAdministrator.RestartIIs on a thread pool thread through the delegate's
		/// BeginInvoke. Whether the window was visible is passed as the async state, so
		/// EndRestartIIs knows whether to show it again.
		/// </summary>
		private void BeginRestartIIs()
		{
			// Hide the form if it is visible
			bool showWindow = this.Visible;
			if (showWindow)
			{
				this.Visible = false;
			}

			// display message in notify icon
			ConfigureNotifyIcon(false, "Restarting IIS...");

			// begin asynchronous restart
			MethodInvoker method = new MethodInvoker(IIsAdministrator.RestartIIs);
			method.BeginInvoke(new AsyncCallback(EndRestartIIs), showWindow);
		}

		/// <summary>
		/// Called on the thread pool thread, so it hands itself to the UI thread, where the form
		/// and icon updates must run.
		/// </summary>
		private void EndRestartIIs(IAsyncResult ar)
		{
			if (this.InvokeRequired)
			{
				// Re-enters this method on the UI thread with the same result object, so the code
				// below runs only there.
				this.BeginInvoke(new AsyncCallback(EndRestartIIs), new object[] {ar});
				return;
			}
			// if the show window flag is set, then show the window
			if ((bool)ar.AsyncState)
			{
				this.Visible = true;
			}
			// Restores the double-click handler and the menu that were removed when the restart
			// began.
			ConfigureNotifyIcon(true);

			// refresh the web sites
			RefreshSites(true);
		}

		/// <summary>
		/// Uses the default tooltip text.
		/// </summary>
		private void ConfigureNotifyIcon(bool enabled)
		{
			ConfigureNotifyIcon(enabled, "IIsAdmin.NET");
		}

		/// <summary>
		/// Each call with enabled true adds one DoubleClick subscription and each call with false
		/// removes one, so calls must alternate, starting with the constructor's enabled call.
		/// While disabled, the icon has no menu, so no tray actions are possible.
		/// </summary>
		private void ConfigureNotifyIcon(bool enabled, string message)
		{
			// set the message
			_notifyIcon.Text = message;

			// display button options
			if (enabled)
			{
				_notifyIcon.DoubleClick += new EventHandler(NotifyIcon_DoubleClick);
				_notifyIcon.ContextMenu = _contextMenuTray;
			}
			else
			{
				_notifyIcon.DoubleClick -= new EventHandler(NotifyIcon_DoubleClick);
				_notifyIcon.ContextMenu = null;
			}
		}

		#endregion


	}
}
