using System.Drawing;
using System.Windows.Forms;

namespace SqlBuddy.GUI.Options
{
	/// <summary>
	/// Options page for the source control settings that CheckInFile, CheckOutFile and GetLatest read.
	/// Each field carries its setting name in its Tag.
	/// </summary>
	public class SourceControlOptionsPanel : UserControl
	{
		public SourceControlOptionsPanel()
		{
			Name = "SourceControlOptionsPanel";
			Size = new Size(376, 176);
			Label title = new Label();
			title.Text = "Source Control Options";
			title.Font = new Font(Font, FontStyle.Bold);
			title.SetBounds(5, 5, 264, 16);
			Controls.Add(title);
			ComboBox type = new ComboBox();
			type.DropDownStyle = ComboBoxStyle.DropDownList;
			type.Items.AddRange(new object[] { "None", "Source Safe" });
			AddField("Source control", type, "SOURCECONTROLTYPE", 35);
			AddField("SourceSafe ini file", new TextBox(), "SSINIFILE", 65);
			AddField("Login", new TextBox(), "SOURCECONTROLLOGIN", 95);
		}

		private void AddField(string label, Control field, string setting, int top)
		{
			Label l = new Label();
			l.Text = label;
			l.SetBounds(5, top + 3, 115, 20);
			field.Name = setting;
			field.Tag = setting;
			field.SetBounds(125, top, 240, 22);
			Controls.Add(l);
			Controls.Add(field);
		}
	}
}
