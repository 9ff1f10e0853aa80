/*
 * Main window that lists the local IIS web sites and lets the user refresh, start, stop, create
 * and delete them. Each list entry is built from IISUtil.GetWebSites as "[ID]", a tab, the padded
 * name and the state, and the site ID is parsed back out of that text, so the format and the
 * parser must change together. The Start button stops every site before starting the chosen one.
 * Minimising hides the window behind a tray icon whose context menu is rebuilt from the metabase
 * on each popup.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

namespace Norvovio.Utilities
{
	public class IISAdminWindow : System.Windows.Forms.Form
	{
		#region Private Constants

		private const string STRING_STATE_STARTED = "Started";
		private const string STRING_OPERATOR_DIVIDER = "-";
		private const string STRING_OPERATOR_RESTORE = "Restore";
		private const string STRING_CONFIRMATION_QUESTION = "Are you sure you want to delete this virtual site?";
		private const string STRING_CONFIRMATION_TITLE = "Site Deletion";

		#endregion Private Constants

		#region Private Members

		private System.Windows.Forms.ListBox lstSites;
		private System.Windows.Forms.Button btnStart;
		private System.Windows.Forms.Button btnStop;
		private System.Windows.Forms.Button btnCreate;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.Button btnRefresh;
		private System.Windows.Forms.NotifyIcon niIISAdmin;
		private System.Windows.Forms.ContextMenu cmEasyManage;
		private System.ComponentModel.IContainer components;

		#endregion Private Members

		#region Constructors

		public IISAdminWindow()
		{
			InitializeComponent();

			LoadSiteList();
		}

		#endregion Constructors

		#region Dispose

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Hides the tray icon before the component container disposes it.
				this.niIISAdmin.Visible = false;
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion Dispose

		#region Windows Forms Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = 
			    new System.Resources.ResourceManager(typeof(IISAdminWindow));			
			this.lstSites = new System.Windows.Forms.ListBox();
			this.btnStart = new System.Windows.Forms.Button();
			this.btnStop = new System.Windows.Forms.Button();
			this.btnCreate = new System.Windows.Forms.Button();
			this.btnDelete = new System.Windows.Forms.Button();
			this.btnRefresh = new System.Windows.Forms.Button();
			this.niIISAdmin = new System.Windows.Forms.NotifyIcon(this.components);
			this.cmEasyManage = new System.Windows.Forms.ContextMenu();
			this.SuspendLayout();
			// 
			// lstSites
			// 
			this.lstSites.Location = new System.Drawing.Point(8, 8);
			this.lstSites.Name = "lstSites";
			this.lstSites.Size = new System.Drawing.Size(352, 238);
			this.lstSites.TabIndex = 0;
			// 
			// btnStart
			// 
			this.btnStart.Location = new System.Drawing.Point(368, 40);
			this.btnStart.Name = "btnStart";
			this.btnStart.TabIndex = 1;
			this.btnStart.Text = "Start";
			this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
			// 
			// btnStop
			// 
			this.btnStop.Location = new System.Drawing.Point(368, 72);
			this.btnStop.Name = "btnStop";
			this.btnStop.TabIndex = 2;
			this.btnStop.Text = "Stop";
			this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
			// 
			// btnCreate
			// 
			this.btnCreate.Location = new System.Drawing.Point(368, 104);
			this.btnCreate.Name = "btnCreate";
			this.btnCreate.TabIndex = 3;
			this.btnCreate.Text = "Create";
			this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.Location = new System.Drawing.Point(368, 136);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.TabIndex = 4;
			this.btnDelete.Text = "Delete";
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnRefresh
			// 
			this.btnRefresh.Location = new System.Drawing.Point(368, 8);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.TabIndex = 5;
			this.btnRefresh.Text = "Refresh";
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// niIISAdmin
			// 
			this.niIISAdmin.ContextMenu = this.cmEasyManage;
			this.niIISAdmin.Icon = ((System.Drawing.Icon)(resources.GetObject("niIISAdmin.Icon")));
			this.niIISAdmin.Text = "IISAdminWindow.NET";
			this.niIISAdmin.DoubleClick += new System.EventHandler(this.niIISAdmin_DoubleClick);
			// 
			// cmEasyManage
			// 
			this.cmEasyManage.Popup += new System.EventHandler(this.cmEasyManage_Popup);
			// 
			// IISAdminWindow
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(448, 254);
			this.Controls.Add(this.btnRefresh);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnCreate);
			this.Controls.Add(this.btnStop);
			this.Controls.Add(this.btnStart);
			this.Controls.Add(this.lstSites);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "IISAdminWindow";
			this.Text = "IISAdminWindow.NET";
			this.Resize += new System.EventHandler(this.IISAdmin_Resize);
			this.ResumeLayout(false);
		}
		
		#endregion

		#region Helper Methods

		#region GetSelectedSiteID

		/// <summary>
		/// Returns -1 when nothing is selected; the click handlers treat -1 as nothing to do.
		/// </summary>
		private int GetSelectedSiteID()
		{
			if (lstSites.SelectedIndex != -1)
			{
				string selectedItem = lstSites.SelectedItem.ToString();
				return GetSiteID(selectedItem);
			}
			return -1;
		}

		#endregion GetSelectedSiteID

		/// <summary>
		/// Reads the digits between the leading '[' and the first ']': for "[3]\tWeb" IndexOf gives
		/// 2, so Substring(1, 1) yields "3". Text without that prefix makes Substring or
		/// Convert.ToInt32 throw.
		/// </summary>
		private int GetSiteID(string site)
		{
			return Convert.ToInt32(site.Substring(1, site.IndexOf("]",1) - 1));
		}

		#region LoadSiteList

		private void LoadSiteList()
		{
			LoadSiteList(-1);
		}

		/// <summary>
		/// Rebuilds the list from scratch and reselects the given position only if it still exists,
		/// so -1 or a position past a now-shorter list leaves nothing selected.
		/// </summary>
		private void LoadSiteList(int selectedIndex)
		{
			lstSites.Items.Clear();

			DataTable dtSites = IISUtil.GetWebSites();

			for (int x = 0; x < dtSites.Rows.Count; x++)
			{
				string siteName = dtSites.Rows[x]["SiteName"].ToString();
				string listDescription = "[" + dtSites.Rows[x]["ID"] + "]\t"+
					siteName.PadRight(50,' ')+
					"\t\t(" + dtSites.Rows[x]["State"] + ")";
				lstSites.Items.Add(listDescription);
			}
			if (selectedIndex != -1 && lstSites.Items.Count > selectedIndex)
			{
				lstSites.SelectedIndex = selectedIndex;
			}
		}

		#endregion LoadSiteList

		/// <summary>
		/// Builds one menu item per site in GetWebSites order, checked when its state text is
		/// "Started", then a divider and Restore. Site_Click depends on item positions matching row
		/// positions.
		/// </summary>
		private void BuildContextMenu()
		{
			//Clear the menu
			cmEasyManage.MenuItems.Clear();

			//Add each site as a new menu item
			DataTable dtSites = IISUtil.GetWebSites();

			MenuItem miNew;
			foreach (DataRow myRow in dtSites.Rows)
			{
				miNew = new MenuItem(Convert.ToString(myRow["SiteName"]),new EventHandler(Site_Click));
				if (Convert.ToString(myRow["State"]) == STRING_STATE_STARTED)
				{
					miNew.Checked = true;
				}
				cmEasyManage.MenuItems.Add(miNew);
			}

			MenuItem miOption = new MenuItem(STRING_OPERATOR_DIVIDER);
			cmEasyManage.MenuItems.Add(miOption);

			miOption = new MenuItem(STRING_OPERATOR_RESTORE,new EventHandler(Restore_Click));
			cmEasyManage.MenuItems.Add(miOption);
		}


		#endregion Helper Methods

		#region Event Methods

		private void btnRefresh_Click(object sender, System.EventArgs e)
		{
			LoadSiteList(lstSites.SelectedIndex);
		}

		private void btnStop_Click(object sender, System.EventArgs e)
		{
			int siteID = GetSelectedSiteID();
			if (siteID == -1)
			{
				return;
			}
			IISUtil.StopWebSite(siteID);
			LoadSiteList(lstSites.SelectedIndex);
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			int siteID = GetSelectedSiteID();
			if (siteID == -1)
			{
				return;
			}
			if (MessageBox.Show(this,
				STRING_CONFIRMATION_QUESTION,
				STRING_CONFIRMATION_TITLE, 
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question) == DialogResult.Yes)
			{
				IISUtil.DeleteWebSite(siteID);
				LoadSiteList();
			}
		}

		private void btnCreate_Click(object sender, System.EventArgs e)
		{
			Form frmCreateSite = new CreateSiteWindow();
			frmCreateSite.ShowDialog(this);
			frmCreateSite.Dispose();
			// Reloads after the dialog closes, whether the user saved or cancelled.
			LoadSiteList(lstSites.SelectedIndex);
		}

		private void btnStart_Click(object sender, System.EventArgs e)
		{
			int siteID = GetSelectedSiteID();
			if (siteID == -1)
			{
				return;
			}
			IISUtil.StopAllWebSites();
			IISUtil.StartWebSite(siteID);
			LoadSiteList(lstSites.SelectedIndex);
		}

		/// <summary>
		/// Minimising swaps the taskbar button for the tray icon; any other state swaps back and
		/// reloads the list, so it shows changes made from the tray menu.
		/// </summary>
		private void IISAdmin_Resize(object sender, System.EventArgs e)
		{
			if (this.WindowState == FormWindowState.Minimized)
			{
				this.niIISAdmin.Visible = true;
				this.ShowInTaskbar = false;
			}
			else
			{
				this.niIISAdmin.Visible = false;
				this.ShowInTaskbar = true;
				LoadSiteList(lstSites.SelectedIndex);
			}
		}

		private void niIISAdmin_DoubleClick(object sender, System.EventArgs e)
		{
			this.WindowState = FormWindowState.Normal;
			// Mono reports the minimised window as Normal and raises no Resize, so the restore is
			// done here.
			IISAdmin_Resize(this, EventArgs.Empty);
		}

		private void cmiClose_Click(object sender, System.EventArgs e)
		{
			this.Dispose();
		}

		private void niIISAdmin_Click(object sender, System.EventArgs e)
		{
			BuildContextMenu();
		}

		private void cmEasyManage_Popup(object sender, System.EventArgs e)
		{
			BuildContextMenu();
		}

		private void Restore_Click(object sender, System.EventArgs e)
		{
			this.WindowState = FormWindowState.Normal;
			// Mono reports the minimised window as Normal and raises no Resize, so the restore is
			// done here.
			IISAdmin_Resize(this, EventArgs.Empty);
		}

		private void Site_Click(object sender, System.EventArgs e)
		{
			MenuItem mi = (MenuItem)sender;
			DataTable dtSites = IISUtil.GetWebSites();
			// A checked item means the site was started when the menu was built: clicking it stops
			// that site, otherwise all sites are stopped and this one is started.
			if (mi.Checked)
			{
				// mi.Index is the item's menu position, which equals the row index only while this
				// fresh GetWebSites call lists sites in the same order as when the menu was built.
				IISUtil.StopWebSite(Convert.ToInt32(dtSites.Rows[mi.Index]["ID"]));
			}
			else
			{
				IISUtil.StopAllWebSites();
				IISUtil.StartWebSite(Convert.ToInt32(dtSites.Rows[mi.Index]["ID"]));
			}
		}

		#endregion Event Methods
	}
}
