// Stand-in for Crownwood.Magic.Controls (DotNetMagic): a TabControl and a TabPage over their Windows
// Forms namesakes; a TabPage is made from a title and the control it shows, filling the page.
using System.Windows.Forms;

namespace Crownwood.Magic.Controls
{
	/// <summary>
	/// Tab control holding Crownwood TabPages.
	/// </summary>
	public class TabControl : System.Windows.Forms.TabControl
	{
	}

	/// <summary>
	/// Tab page showing one control, filled to the page.
	/// </summary>
	public class TabPage : System.Windows.Forms.TabPage
	{
		private Control _control;

		public TabPage(string title, Control control) : base(title)
		{
			_control = control;
			control.Dock = DockStyle.Fill;
			Controls.Add(control);
		}

		public Control Control
		{
			get { return _control; }
		}
	}
}
