/*
 * Dialog that collects a description, port and home directory, creates a new IIS site from them on
 * Save, and then closes. Browse fills the directory box from a folder picker. Save briefly starts
 * the new site, then stops every site and restarts whichever one was running before.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace Norvovio.Utilities
{
	public class CreateSiteWindow : System.Windows.Forms.Form
	{
		private System.Windows.Forms.FolderBrowserDialog fbdSiteDirectory;
		private System.Windows.Forms.Label lblDescription;
		private System.Windows.Forms.Label lblPort;
		private System.Windows.Forms.TextBox txtDescription;
		private System.Windows.Forms.TextBox txtPort;
		private System.Windows.Forms.Label lblDirectory;
		private System.Windows.Forms.TextBox txtDirectory;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnCancel;
		private System.ComponentModel.Container components = null;

		public CreateSiteWindow()
		{
			InitializeComponent();	
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Forms Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.fbdSiteDirectory = new System.Windows.Forms.FolderBrowserDialog();
			this.lblDescription = new System.Windows.Forms.Label();
			this.lblPort = new System.Windows.Forms.Label();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.txtPort = new System.Windows.Forms.TextBox();
			this.lblDirectory = new System.Windows.Forms.Label();
			this.txtDirectory = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// fbdSiteDirectory
			// 
			this.fbdSiteDirectory.RootFolder = System.Environment.SpecialFolder.MyComputer;
			// 
			// lblDescription
			// 
			this.lblDescription.Location = new System.Drawing.Point(32, 21);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(64, 16);
			this.lblDescription.TabIndex = 0;
			this.lblDescription.Text = "Description:";
			// 
			// lblPort
			// 
			this.lblPort.Location = new System.Drawing.Point(64, 48);
			this.lblPort.Name = "lblPort";
			this.lblPort.Size = new System.Drawing.Size(32, 16);
			this.lblPort.TabIndex = 1;
			this.lblPort.Text = "Port:";
			// 
			// txtDescription
			// 
			this.txtDescription.Location = new System.Drawing.Point(96, 13);
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.Size = new System.Drawing.Size(152, 20);
			this.txtDescription.TabIndex = 2;
			this.txtDescription.Text = "";
			// 
			// txtPort
			// 
			this.txtPort.Location = new System.Drawing.Point(96, 40);
			this.txtPort.Name = "txtPort";
			this.txtPort.TabIndex = 3;
			this.txtPort.Text = "80";
			// 
			// lblDirectory
			// 
			this.lblDirectory.Location = new System.Drawing.Point(9, 74);
			this.lblDirectory.Name = "lblDirectory";
			this.lblDirectory.Size = new System.Drawing.Size(88, 16);
			this.lblDirectory.TabIndex = 4;
			this.lblDirectory.Text = "Home Directory:";
			// 
			// txtDirectory
			// 
			this.txtDirectory.Location = new System.Drawing.Point(95, 67);
			this.txtDirectory.Name = "txtDirectory";
			this.txtDirectory.Size = new System.Drawing.Size(257, 20);
			this.txtDirectory.TabIndex = 5;
			this.txtDirectory.Text = "";
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new System.Drawing.Point(357, 64);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.TabIndex = 6;
			this.btnBrowse.Text = "Browse...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// btnSave
			// 
			this.btnSave.Location = new System.Drawing.Point(277, 112);
			this.btnSave.Name = "btnSave";
			this.btnSave.TabIndex = 7;
			this.btnSave.Text = "Save";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(357, 112);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// CreateSiteWindow
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(442, 144);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.txtDirectory);
			this.Controls.Add(this.lblDirectory);
			this.Controls.Add(this.txtPort);
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.lblPort);
			this.Controls.Add(this.lblDescription);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CreateSiteWindow";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Create New Site";
			this.ResumeLayout(false);
		}
		#endregion

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			if (fbdSiteDirectory.ShowDialog(this) == DialogResult.OK)
			{
				txtDirectory.Text = fbdSiteDirectory.SelectedPath;
			}
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// Remembers the running site, or -1 if none, so it can be restarted after the new
			// site's brief start below.
			int oldIndex = IISUtil.GetStartedSiteID();

			// A non-numeric port makes Convert.ToInt32 throw before any site is created;
			// CreateWebSite rejects an empty description or directory and a port outside 1 to
			// 65535.
			int newIndex = IISUtil.CreateWebSite(txtDescription.Text, txtDirectory.Text,Convert.ToInt32(txtPort.Text));
			IISUtil.StopAllWebSites();
			IISUtil.StartWebSite(newIndex);
			IISUtil.StopAllWebSites();
			if (oldIndex != -1)
			{
				IISUtil.StartWebSite(oldIndex);
			}
			this.Close();
		}
	}
}
