/*
 * Opens the SqlBuddy.chm help file through WinForms Help, with the main form as the parent window.
 * It is always available.
 */
using System.Windows.Forms;
using SqlBuddy.GUI;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for ShowHelpFile.
	/// </summary>
	public class ShowHelpFile : Command
	{
        public override void Run()
        {
            Help.ShowHelp(MainForm.Instance, "SqlBuddy.chm");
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
