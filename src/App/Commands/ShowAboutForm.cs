/*
 * Shows the about box as a modal dialog owned by the main window; the command is always available.
 */
using SqlBuddy.GUI;

namespace SqlBuddy.App.Commands
{
	public class ShowAboutForm : Command
	{
		public ShowAboutForm()
		{
		}
		public override void Run()
		{
			AboutForm form = new AboutForm();
			form.ShowDialog(MainForm.Instance);
		}
		public override bool IsAvailable
		{
			get
			{
				return true;
			}
		}
	}
}
