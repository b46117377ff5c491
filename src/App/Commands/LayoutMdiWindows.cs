/*
 * Arranges the main form's MDI child windows with the given layout, such as cascade or tile. It is
 * offered only while at least one session is open.
 */
using System.Windows.Forms;
using SqlBuddy.GUI;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for LayoutMdiWindows.
	/// </summary>
	public class LayoutMdiWindows : Command
	{
        private MdiLayout _layout;

		public LayoutMdiWindows(MdiLayout layout)
		{
            _layout = layout;
		}

        public override void Run()
        {
            MainForm.Instance.LayoutMdi(_layout);
        }

        public override bool IsAvailable
        {
            get
            {
                return Engine.Instance.Sessions.Count > 0;
            }
        }
	}
}
