using System.Windows.Forms;
using SqlBuddy.GUI;
using SqlBuddy.GUI.SessionUI;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for Command.
	/// </summary>
	public abstract class Command
	{
		/// <summary>
		/// Performs the action. Callers may run it without consulting IsAvailable first.
		/// </summary>
		public abstract void Run();	

        /// <summary>
        /// True when the command makes sense in the current app state.
        /// </summary>
        public abstract bool IsAvailable
        {
            get;
        }	
	}
}
