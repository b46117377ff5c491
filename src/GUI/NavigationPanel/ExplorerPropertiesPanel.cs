/*
 * A two-column Name/Value list used by the database explorer to show the properties of the
 * selected schema object. The first row added is bold, and on every resize the two columns split
 * the width evenly.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SqlBuddy.GUI.NavigationPanel
{
	public class ExplorerPropertiesPanel : ListView
	{
		public ExplorerPropertiesPanel()
		{
			this.Columns.Add("Name", 120, HorizontalAlignment.Left);
			this.Columns.Add("Value",-2, HorizontalAlignment.Left);
			this.GridLines = true;
			this.View = System.Windows.Forms.View.Details;
			SizeChanged += new EventHandler(HandleMeResized);
		}

		public void AddItem(string name, string val)
		{
			// Index 8 refers into the image list that the owning explorer assigns as
			// SmallImageList.
			this.Items.Add(name, 8);
			this.Items[this.Items.Count - 1].SubItems.Add(val);

			if(this.Items.Count == 1)
			{
				this.Items[0].Font = new Font(this.Items[0].Font, FontStyle.Bold);
				// The first sub-item holds the row's own text, so it is made bold too.
				this.Items[0].SubItems[0].Font = new Font(this.Items[0].Font, FontStyle.Bold);
			}
		}

		public void HandleMeResized(Object sender, EventArgs e)
		{
			// Each column gets half the width less 5; for example, a width of 232 gives two
			// 111-pixel columns.
			this.Columns[0].Width = this.Width / 2 - 5;
			this.Columns[1].Width = this.Width / 2 - 5;
		}
	}
}
