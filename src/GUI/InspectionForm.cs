using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;

namespace SqlBuddy.GUI
{
	/// <summary>
	/// Tool window listing the children (columns, parameters) of an inspected database object.
	/// </summary>
	public class InspectionForm : Form
	{
		private Label _heading = new Label();
		private ListBox _children = new ListBox();

		public InspectionForm()
		{
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			ClientSize = new Size(240, 300);
			_heading.Dock = DockStyle.Top;
			_heading.Height = 20;
			_children.Dock = DockStyle.Fill;
			_children.IntegralHeight = false;
			Controls.Add(_children);
			Controls.Add(_heading);
		}

		/// <summary>
		/// Replaces what the window shows.
		/// </summary>
		public void Update(string name, string childTypeName, StringCollection children)
		{
			Text = name;
			_heading.Text = childTypeName;
			_children.Items.Clear();
			foreach (string child in children)
			{
				_children.Items.Add(child);
			}
		}
	}
}
