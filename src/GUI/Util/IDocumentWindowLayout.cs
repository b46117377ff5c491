using System.Windows.Forms;

namespace SqlBuddy.GUI.Util
{
	/// <summary>
	/// How session windows are shown in the main form.
	/// </summary>
	public interface IDocumentWindowLayout
	{
		/// <summary>
		/// Shows the control as a new session window titled with its Text (name while that is empty).
		/// </summary>
		void ShowWindow(Control control, string name, BorderStyle border);

		/// <summary>
		/// Shows the window after (or before) current; null current means the one in front.
		/// </summary>
		void ShowNextWindow(Crownwood.Magic.Controls.TabPage current, bool forward);
	}
}
