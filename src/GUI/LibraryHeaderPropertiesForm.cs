/*
 * Tool window built in code. SetDetails keeps the header object and copies its keywords and
 * description into the boxes. It must be called before OK is pressed, because OkClick writes
 * straight into that object and would otherwise meet null. Neither button sets a DialogResult, so
 * a ShowDialog caller gets Cancel either way and learns of OK only from the changed header.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SqlBuddy.App;

namespace SqlBuddy.GUI.EditingUI
{
	/// <summary>
	/// Shows a statement's library header; OK writes the keywords and description back to it, and
	/// they reach the file when the statement is saved.
	/// </summary>
	public class LibraryHeaderPropertiesForm : Form
	{
		private LibraryHeader _header;
		private TextBox _keywords = new TextBox();
		private TextBox _description = new TextBox();

		public LibraryHeaderPropertiesForm()
		{
			Text = "Library Header";
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			ClientSize = new Size(360, 190);
			AddLabel("Keywords", 10);
			_keywords.Location = new Point(90, 10);
			_keywords.Size = new Size(260, 20);
			AddLabel("Description", 40);
			_description.Location = new Point(90, 40);
			_description.Size = new Size(260, 100);
			_description.Multiline = true;
			_description.AcceptsReturn = true;
			_description.ScrollBars = ScrollBars.Vertical;
			Button ok = new Button();
			ok.Text = "OK";
			ok.Location = new Point(195, 155);
			ok.Click += new EventHandler(OkClick);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.Location = new Point(275, 155);
			cancel.Click += new EventHandler(CancelClick);
			Controls.Add(_keywords);
			Controls.Add(_description);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			// Escape presses Cancel, which only closes. Enter presses OK except inside the
			// description, which takes Return for new lines.
			CancelButton = cancel;
		}

		private void AddLabel(string text, int y)
		{
			Label label = new Label();
			label.Text = text;
			// Labels sit 3 pixels below the box's top so their text lines up with the box beside
			// them.
			label.Location = new Point(10, y + 3);
			label.Size = new Size(75, 20);
			Controls.Add(label);
		}

		public void SetDetails(LibraryHeader header)
		{
			_header = header;
			_keywords.Text = header.Keywords;
			_description.Text = header.Description;
		}

		private void OkClick(object sender, EventArgs e)
		{
			_header.Keywords = _keywords.Text;
			_header.Description = _description.Text;
			Close();
		}

		private void CancelClick(object sender, EventArgs e)
		{
			Close();
		}
	}
}
