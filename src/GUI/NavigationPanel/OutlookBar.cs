using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace SqlBuddy.GUI.NavigationPanel
{
	/// <summary>
	/// Stacked header buttons: the selected header and those before it sit at the top, the rest at the
	/// bottom, and the selected header's control fills the space between.
	/// </summary>
	public class OutlookBar : Panel
	{
		private ArrayList _headers = new ArrayList();
		private ArrayList _controls = new ArrayList();
		private Panel _empty = new Panel();
		private int _selected = -1;

		public void AddHeader(string text)
		{
			AddHeader(text, null);
		}

		public void AddHeader(string text, Control control)
		{
			Button header = new Button();
			header.Text = text;
			header.Height = 24;
			header.FlatStyle = FlatStyle.Flat;
			header.Click += new EventHandler(OnHeaderClick);
			_headers.Add(header);
			_controls.Add(control);
			SelectHeader(_selected < 0 ? 0 : _selected);
		}

		public void SelectHeader(int index)
		{
			_selected = index;
			Control shown = (Control) _controls[index];
			if (shown == null)
				shown = _empty;
			SuspendLayout();
			Controls.Clear();
			// Windows Forms docks children from the last added to the first: headers up to the selected
			// one at the top, the others at the bottom, then the selected control fills the rest.
			shown.Dock = DockStyle.Fill;
			Controls.Add(shown);
			for (int i = index + 1; i < _headers.Count; i++)
				AddDocked((Button) _headers[i], DockStyle.Bottom);
			for (int i = index; i >= 0; i--)
				AddDocked((Button) _headers[i], DockStyle.Top);
			ResumeLayout();
		}

		private void AddDocked(Button header, DockStyle dock)
		{
			header.Dock = dock;
			Controls.Add(header);
		}

		private void OnHeaderClick(object sender, EventArgs e)
		{
			SelectHeader(_headers.IndexOf(sender));
		}
	}
}
