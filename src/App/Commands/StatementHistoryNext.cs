/*
 * Moves the active session one step forward in its statement history. Run rechecks IsAvailable, so
 * it does nothing with no session or no later entry.
 */
namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for StatementHistoryNext.
	/// </summary>
	public class StatementHistoryNext : Command
	{
        public override void Run()
        {
            if (IsAvailable)
            {
                Engine.Instance.ActiveSession.HistoryForward();
            }
        }

        public override bool IsAvailable
        {
            get
            {
                return Engine.Instance.ActiveSession != null && Engine.Instance.ActiveSession.CanMoveNext;
            }
        }
	}
}
