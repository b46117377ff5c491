/*
 * Opens a non-modal properties window filled with the active statement's library header. It is
 * available only while there is an active statement, which Run relies on because it does not check
 * again.
 */
using SqlBuddy.GUI;
using SqlBuddy.GUI.EditingUI;
using SqlBuddy.GUI.SessionUI;
using System.Windows.Forms;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for ShowLibraryHeaderForStatement.
	/// </summary>
	public class ShowLibraryHeaderForStatement : Command
	{
        public override void Run()
        {
            LibraryHeaderPropertiesForm lhp = new LibraryHeaderPropertiesForm();
            lhp.SetDetails(Engine.Instance.ActiveStatement.LibraryHeader);
            lhp.Show();
        }

        public override bool IsAvailable
        {
            get
            {
                return Engine.Instance.ActiveStatement != null;
            }
        }
    }
}
