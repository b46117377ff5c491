/*
 * Shows the given message in a message box titled "TO DO". It is always available and changes no
 * state.
 */
using System.Windows.Forms;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for ToDoCommand.
	/// </summary>
	public class ToDoCommand : Command
	{
        string _message;

        public ToDoCommand(string message)
        {
            _message = message;
        }
        public override void Run()
        {
            MessageBox.Show(_message, "TO DO");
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
