/*
 * Closes every open session by building a CloseSession command for each one and then running them
 * in turn, so each session can ask to save before it closes.
 */
using System.Collections;
using SqlBuddy.App;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for CloseAllSessions.
	/// </summary>
	public class CloseAllSessions : Command
	{
        ArrayList closeCommands = new ArrayList();

        public CloseAllSessions()
        {
        }

        public override void Run()
        {
            foreach (Session s in Engine.Instance.Sessions)
            {
                closeCommands.Add(new CloseSession(s));
            }

            // The commands run in a second pass, so the Sessions collection is not being
            // enumerated while its sessions are closed.
            foreach (Command command in closeCommands)
            {
                command.Run();
            }

        }

        public override bool IsAvailable
        {
            get
            {
                return Engine.Instance.Sessions.Count > 0;
            }
        }
	}
}
