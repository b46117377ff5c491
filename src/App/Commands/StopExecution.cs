/*
 * Stops a session's running execution. The session is fixed at construction and defaults to the
 * active one, so an instance keeps targeting that session even after another becomes active. Run
 * acts only when the session is not Idle.
 */
using System.Data.SqlClient;
using System.Windows.Forms;
using SqlBuddy.GUI;
using SqlBuddy.GUI.EditingUI;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for StopExecutionCommand.
	/// </summary>
	public class StopExecution : Command
	{
		Session _session = null;
        public StopExecution() 
        {
            _session = Engine.Instance.ActiveSession;
        }

        public StopExecution(Session s)
        {
            _session = s;
        }

        public override void Run()
        {
            if (IsAvailable)
            {
                _session.StopExecution();
            }
        }

        public override bool IsAvailable
        {
            get
			{
				return _session != null && _session.State != Session.SessionState.Idle;
			}
        }
	}
}
