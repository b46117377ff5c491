/*
 * Asks the main form singleton to show its file explorer panel. It is always available and needs
 * no open session.
 */
using SqlBuddy.GUI;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for ShowFileExplorerPanel.
	/// </summary>
	public class ShowFileExplorerPanel : Command
	{
        public override void Run()
        {
            MainForm.Instance.ShowFileExplorer();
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
