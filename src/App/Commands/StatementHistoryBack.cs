/*
 * Moves the active session one step back in its statement history. Run rechecks IsAvailable, so it
 * does nothing with no session or no earlier entry.
 */
namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for StatementHistoryBack.
	/// </summary>
	public class StatementHistoryBack : Command
	{
        public override void Run()
        {
            if (IsAvailable)
            {
                Engine.Instance.ActiveSession.HistoryBack();
            }
        }

        public override bool IsAvailable
        {
            get
            {
                return Engine.Instance.ActiveSession != null && Engine.Instance.ActiveSession.CanMoveBack;
            }
        }
	}
}
