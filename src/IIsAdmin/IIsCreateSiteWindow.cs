using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace IIsAdmin
{
	/// <summary>
	/// Window for creating a new web site
	/// </summary>
	public class IIsCreateSiteWindow : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label _labelDescription;
		private System.Windows.Forms.Label _labelPort;
		private System.Windows.Forms.Label _labelDirectory;
		private System.Windows.Forms.Button _buttonBrowse;
		private System.Windows.Forms.Button _buttonSave;
		private System.Windows.Forms.Button _buttonCancel;
		private System.Windows.Forms.TextBox _textBoxDescription;
		private System.Windows.Forms.TextBox _textBoxPort;
		private System.Windows.Forms.TextBox _textBoxDirectory;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.FolderBrowserDialog _fileBrowserDialogHomeDirectory;

		public IIsCreateSiteWindow()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Save has no DialogResult in the designer, so the form stays open when validation
			// fails.
			_buttonSave.Click += new EventHandler(ButtonSave_Click);
			_buttonBrowse.Click += new EventHandler(ButtonBrowse_Click);
		}
		#region Events
		private void ButtonSave_Click(object sender, System.EventArgs e)
		{
			if(IsValid())
			{
				// Exceptions from site creation are not caught here and propagate out of the click
				// handler.
				IIsWebSite site = IIsAdministrator.CreateWebSite(_textBoxDescription.Text, 
					_textBoxDirectory.Text, Convert.ToInt32(_textBoxPort.Text));
				// Setting the form's DialogResult only after success lets the caller see OK only
				// when a site was created; Cancel has its result set in the designer.
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		/// <summary>
		/// Prefers the typed folder, then the default web root, otherwise the dialog's own starting
		/// path.
		/// </summary>
		private void ButtonBrowse_Click(object sender, System.EventArgs e)
		{
			// if the directory currently in the text box exists, then set the dialog's path to the specified path
			if(Directory.Exists(_textBoxDirectory.Text))
				_fileBrowserDialogHomeDirectory.SelectedPath = _textBoxDirectory.Text;
			
				// if the directory doesnt exist, attempt to set it to the default IIs path
			else if(Directory.Exists(IIsConstants.DefaultRootDirectory))
				_fileBrowserDialogHomeDirectory.SelectedPath = IIsConstants.DefaultRootDirectory;

			// browse user for unspecified home directory 
			if(_fileBrowserDialogHomeDirectory.ShowDialog(this) == DialogResult.OK)
				_textBoxDirectory.Text = _fileBrowserDialogHomeDirectory.SelectedPath;
		}
		#endregion

		#region Validation
		/// <summary>
		/// Return whether or not the form elements have valid input
		/// </summary>
		/// <returns>Whether all input is valid</returns>
		private bool IsValid()
		{
			// must have a name
			if(_textBoxDescription.Text == string.Empty)
			{
				// Only an exactly empty name is rejected, so a name of spaces passes.
				ExceptionUtilities.DisplayValidation("Please enter your site's name.");
				_textBoxDescription.Focus();
				return false;
			}
			// must have port
			int port;
			// IsNumeric alone would allow "80.5"; TryParse then rejects any decimal point and any
			// value beyond Int32, and a binding takes only 1 to 65535.
			if(!ExceptionUtilities.IsNumeric(_textBoxPort.Text) || !Int32.TryParse(_textBoxPort.Text, out port) ||
				port < 1 || port > 65535)
			{
				ExceptionUtilities.DisplayValidation("Please enter a valid port.");
				_textBoxPort.Focus();
				return false;
			}			
			// must have directory
			if(!Directory.Exists(_textBoxDirectory.Text))
			{
				ExceptionUtilities.DisplayValidation("Please enter a valid home directory.");
				_textBoxDirectory.Focus();
				return false;
			}
		  return true;
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if (components != null) 
					components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._fileBrowserDialogHomeDirectory = new System.Windows.Forms.FolderBrowserDialog();
			this._labelDescription = new System.Windows.Forms.Label();
			this._labelPort = new System.Windows.Forms.Label();
			this._textBoxDescription = new System.Windows.Forms.TextBox();
			this._textBoxPort = new System.Windows.Forms.TextBox();
			this._labelDirectory = new System.Windows.Forms.Label();
			this._textBoxDirectory = new System.Windows.Forms.TextBox();
			this._buttonBrowse = new System.Windows.Forms.Button();
			this._buttonSave = new System.Windows.Forms.Button();
			this._buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _labelDescription
			// 
			this._labelDescription.Location = new System.Drawing.Point(32, 14);
			this._labelDescription.Name = "_labelDescription";
			this._labelDescription.Size = new System.Drawing.Size(64, 16);
			this._labelDescription.TabIndex = 0;
			this._labelDescription.Text = "Description:";
			// 
			// _labelPort
			// 
			this._labelPort.Location = new System.Drawing.Point(64, 40);
			this._labelPort.Name = "_labelPort";
			this._labelPort.Size = new System.Drawing.Size(32, 16);
			this._labelPort.TabIndex = 1;
			this._labelPort.Text = "Port:";
			// 
			// _textBoxDescription
			// 
			this._textBoxDescription.Location = new System.Drawing.Point(96, 12);
			this._textBoxDescription.Name = "_textBoxDescription";
			this._textBoxDescription.Size = new System.Drawing.Size(152, 20);
			this._textBoxDescription.TabIndex = 2;
			this._textBoxDescription.Text = "";
			// 
			// _textBoxPort
			// 
			this._textBoxPort.Location = new System.Drawing.Point(96, 40);
			this._textBoxPort.Name = "_textBoxPort";
			this._textBoxPort.TabIndex = 3;
			this._textBoxPort.Text = "80";
			// 
			// _labelDirectory
			// 
			this._labelDirectory.Location = new System.Drawing.Point(9, 67);
			this._labelDirectory.Name = "_labelDirectory";
			this._labelDirectory.Size = new System.Drawing.Size(88, 20);
			this._labelDirectory.TabIndex = 4;
			this._labelDirectory.Text = "Home Directory:";
			// 
			// _textBoxDirectory
			// 
			this._textBoxDirectory.Location = new System.Drawing.Point(95, 67);
			this._textBoxDirectory.Name = "_textBoxDirectory";
			this._textBoxDirectory.Size = new System.Drawing.Size(257, 20);
			this._textBoxDirectory.TabIndex = 5;
			this._textBoxDirectory.Text = "";
			// 
			// _buttonBrowse
			// 
			this._buttonBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._buttonBrowse.Location = new System.Drawing.Point(357, 64);
			this._buttonBrowse.Name = "_buttonBrowse";
			this._buttonBrowse.TabIndex = 6;
			this._buttonBrowse.Text = "Browse...";
			// 
			// _buttonSave
			// 
			this._buttonSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._buttonSave.Location = new System.Drawing.Point(277, 112);
			this._buttonSave.Name = "_buttonSave";
			this._buttonSave.TabIndex = 7;
			this._buttonSave.Text = "Save";
			// 
			// _buttonCancel
			// 
			this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._buttonCancel.Location = new System.Drawing.Point(357, 112);
			this._buttonCancel.Name = "_buttonCancel";
			this._buttonCancel.TabIndex = 8;
			this._buttonCancel.Text = "Cancel";
			// 
			// IIsCreateSiteWindow
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(442, 144);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this._buttonCancel,
																		  this._buttonSave,
																		  this._buttonBrowse,
																		  this._textBoxDirectory,
																		  this._labelDirectory,
																		  this._textBoxPort,
																		  this._textBoxDescription,
																		  this._labelPort,
																		  this._labelDescription});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "IIsCreateSiteWindow";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Create New Site";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
