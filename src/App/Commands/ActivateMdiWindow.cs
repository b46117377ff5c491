/*
 * Wraps one form so it can be brought to the front as a command. Availability depends only on
 * whether any session is open, not on the form itself.
 */
using System.Windows.Forms;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for ActivateMdiWindow.
	/// </summary>
	public class ActivateMdiWindow : Command
	{
        private Form _form;

		public ActivateMdiWindow(Form form)
		{
            _form = form;
		}

        public override void Run()
        {
            _form.Activate();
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
