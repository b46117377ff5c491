/*
 * Toggles the SQL editor pane of one session form. At construction it subscribes to the form's
 * AfterClosed event. When that event fires, it unsubscribes and drops the form, so later Runs do
 * nothing and the form no longer holds a reference to this command.
 */
using System;
using SqlBuddy.GUI;
using SqlBuddy.GUI.SessionUI;
using SqlBuddy.GUI.EditingUI;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for ToggleSqlPane.
	/// </summary>
	public class ToggleSqlPane : Command
	{
        private SessionForm2 _form;

        public ToggleSqlPane(SessionForm2 form)
        {
            _form = form;
            form.AfterClosed += new EventHandler(HandleFormClosed);
        }

        public override void Run()
        {
            if (_form != null)
            {
                _form.ToggleEditor();
            }
        }

        private void HandleFormClosed(object sender, EventArgs e)
        {
            if (_form != null)
            {
                // Removing a newly created delegate works because delegate equality compares
                // target and method, so it matches the handler added in the constructor.
                _form.AfterClosed -= new EventHandler(HandleFormClosed);
                _form = null;
            }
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
