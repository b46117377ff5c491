using ICSharpCode.TextEditor;
using System.Windows.Forms;

namespace SqlBuddy.GUI.SessionUI
{
	/// <summary>
	/// By overriding the TextAreaControl, I can eliminate unwanted characters.
	/// </summary>
	public class SqlBuddyTextAreaControl : TextAreaControl
	{
		public bool CancelKeyPress = false;
		
		/// <summary>
		/// Swallows exactly one space after CancelKeyPress is set, then clears the flag. Any other
		/// key passes through.
		/// </summary>
		protected override bool HandleKeyPress(char ch)
		{
			if (ch == ' ' && CancelKeyPress)
			{
				CancelKeyPress = false;
				return true;
			}
			return false;
		}
	}
}
