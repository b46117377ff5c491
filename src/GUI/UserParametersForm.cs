/*
 * Modal prompt built in code with one labelled text box per parameter name. The constructor is
 * private, so callers use the static Show, which builds, shows and disposes the form and returns
 * the typed values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SqlBuddy.GUI
{
	/// <summary>
	/// Asks for the value of each user parameter of a statement before it runs.
	/// </summary>
	public class UserParametersForm : Form
	{
		private TextBox[] _values;

		private UserParametersForm(string[] names)
		{
			Text = "Parameters";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			_values = new TextBox[names.Length];
			int y = 10;
			for (int i = 0; i < names.Length; i++)
			{
				Label label = new Label();
				label.Text = names[i];
				label.Location = new Point(10, y + 3);
				label.Size = new Size(120, 20);
				_values[i] = new TextBox();
				_values[i].Location = new Point(135, y);
				_values[i].Size = new Size(220, 20);
				Controls.Add(label);
				Controls.Add(_values[i]);
				// Rows are 28 pixels apart, and the buttons and height follow the last row. With
				// two names y ends at 66, the buttons sit at 71 and the client height is 106.
				y += 28;
			}
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.Location = new Point(200, y + 5);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.Location = new Point(280, y + 5);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
			ClientSize = new Size(365, y + 40);
		}

		/// <summary>
		/// The values typed for the names, in their order; null when the user cancels.
		/// </summary>
		public static string[] Show(string[] names)
		{
			using (UserParametersForm f = new UserParametersForm(names))
			{
				if (f.ShowDialog() != DialogResult.OK)
				{
					return null;
				}
				// Values are copied out before the using block disposes the form. With no names,
				// OK gives an empty array, not null.
				string[] values = new string[names.Length];
				for (int i = 0; i < names.Length; i++)
				{
					values[i] = f._values[i].Text;
				}
				return values;
			}
		}
	}
}
