/*
 * Fixed-size dialog built in code and centred on its owner. It holds a bold name label, a label
 * named "Version" that takes Engine.Instance.Version once at construction, and one OK button that
 * Enter and Escape both press, closing with DialogResult.OK.
 */
using System.Drawing;
using System.Windows.Forms;
using SqlBuddy.App;

namespace SqlBuddy.GUI
{
	/// <summary>
	/// Shows the program's name and the engine's version.
	/// </summary>
	public class AboutForm : Form
	{
		public AboutForm()
		{
			Text = "About SqlBuddy";
			ClientSize = new Size(300, 130);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = MinimizeBox = false;
			Label name = new Label();
			name.Text = "SqlBuddy";
			name.Font = new Font(Font.FontFamily, 16, FontStyle.Bold);
			name.SetBounds(10, 10, 280, 32);
			Label version = new Label();
			version.Name = "Version";
			version.Text = "Version " + Engine.Instance.Version;
			version.SetBounds(10, 50, 280, 20);
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(210, 95, 80, 26);
			Controls.AddRange(new Control[] { name, version, ok });
			AcceptButton = CancelButton = ok;
		}
	}
}
