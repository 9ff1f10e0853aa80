using System;
using System.Drawing;
using System.Windows.Forms;

namespace IIsAdmin
{
	/// <summary>
	/// Represents a web server item in a ListView control.
	/// </summary>
	public class IIsWebSiteListViewItem : ListViewItem
	{
		private IIsWebSite _site;

		public IIsWebSiteListViewItem(IIsWebSite site) : base(site.Name)
		{
			this.Checked = (site.State == IIsWebSiteStates.Started);
			
			// highlight the item if it is checked
			if (this.Checked) this.MakeBold(true);

			this.SubItems.Add(site.Index.ToString());
			
			_site = site;
		}

		/// <summary>
		/// The bold style also underlines; regular removes both.
		/// </summary>
		public void MakeBold(bool bold)
		{
			if (bold)
				{this.Font = new Font(this.Font.FontFamily.Name, this.Font.Size, FontStyle.Bold | FontStyle.Underline);}
			else
				{this.Font = new Font(this.Font.FontFamily.Name, this.Font.Size, FontStyle.Regular);}
		}

		public IIsWebSite WebSite
		{
			get
			{
				return _site;
			}
		}
	}
}
