/*
 * Asks the main form to show its session list. It is always available.
 */
using SqlBuddy.GUI;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for ShowSessionList.
	/// </summary>
	public class ShowSessionList : Command
	{
		public override void Run()
		{
			MainForm.Instance.ShowSessionList();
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
