/*
 * Asks the main form singleton to show its database explorer. The command is always available, so
 * it needs no open session.
 */
using SqlBuddy.GUI;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for ShowDatabseExplorer.
	/// </summary>
	public class ShowDatabseExplorer : Command
	{
        public override void Run()
        {
            MainForm.Instance.ShowDatabseExplorer();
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
