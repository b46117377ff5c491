/*
 * Shows the scratch pad panel through the main form's ShowNotePad method. It is available at all
 * times.
 */
using SqlBuddy.GUI;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for ShowScratchPadPanel.
	/// </summary>
	public class ShowScratchPadPanel : Command
	{
        public override void Run()
        {
            MainForm.Instance.ShowNotePad();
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
