/*
 * Closes a given session, or the active one when none was given. If its active statement needs
 * saving, it first makes that session active and asks whether to save. The save command takes no
 * arguments, so the session is made active before it runs.
 */
using System.Windows.Forms;
using SqlBuddy.GUI;
using SqlBuddy.GUI.SessionUI;
using SqlBuddy.GUI.EditingUI;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for CloseStatementCommand.
	/// </summary>
	public class CloseSession : Command
	{
        private Session _sessionToClose;

        public CloseSession() 
        {

        }

        public CloseSession(Session toClose)
        {
            _sessionToClose = toClose;
        }

        public override void Run()
        {
            // The session is resolved when Run executes, not at construction. A parameterless
            // instance therefore closes whatever is active at that moment.
            if (_sessionToClose == null)
			{
				_sessionToClose = Engine.Instance.ActiveSession;
			}
            if (_sessionToClose != null)
            {
				Engine.Instance.ActiveSession = _sessionToClose;

				if ( _sessionToClose.ActiveStatement.RequiresSave )
				{
					
					// Answering No skips saving but still closes the session. No cancel option is
					// offered.
					DialogResult result = MessageBox.Show("Do you wish to save Session #"+_sessionToClose.SessionId+" before closing?", "Save?", MessageBoxButtons.YesNo);					
					
					if (result == DialogResult.Yes)
					{
						new SaveStatmentToFile().Run();
					}
				}

            }
            else
            {
                // With no session at all, a message is shown and Engine.CloseSession is never
                // reached.
                MessageBox.Show("There is no statement to close!");
                return;
            }
            
            Engine.Instance.CloseSession(_sessionToClose);
        }

        public override bool IsAvailable
        {
            get
            {
                return Engine.Instance.ActiveSession != null;
            }
        }
	}
}
