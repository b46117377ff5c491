/*
 * Toggles the results pane of one session form. The form is bound at construction and the command
 * always reports itself available.
 */
using SqlBuddy.GUI;
using SqlBuddy.GUI.SessionUI;
using SqlBuddy.GUI.EditingUI;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for ToggleResultsPane.
	/// </summary>
	public class ToggleResultsPane : Command
	{
        private SessionForm2 _form;

        public ToggleResultsPane(SessionForm2 form)
        {
            _form = form;
        }

        public override void Run()
        {
            _form.ToggleResults();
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
