/*
 * Builds a modal dialog in code around one ConnectionProfile and the list it belongs to. The
 * constructor copies the profile into text boxes, and nothing goes back until Save passes its
 * check. Save then moves any default or startup mark to a new name, updates the profile object in
 * place, adds it to the list, stores the list and closes the dialog with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SqlBuddy.App;

namespace SqlBuddy.GUI
{
	/// <summary>
	/// Dialog editing one profile; Save writes it into the list and stores the "default" list.
	/// </summary>
	public class ConnectionProfileEditPresenter
	{
		private ConnectionProfileList _profiles;
		private ConnectionProfile _profile;
		private Form _form = new Form();
		private TextBox _name, _server, _user, _password, _database;
		private CheckBox _trusted = new CheckBox();

		public ConnectionProfileEditPresenter(ConnectionProfileList profiles, ConnectionProfile profile)
		{
			_profiles = profiles;
			_profile = profile;
			_form.Text = "Connection Profile";
			_form.Name = "ConnectionProfileEdit";
			_form.ClientSize = new Size(330, 230);
			_form.FormBorderStyle = FormBorderStyle.FixedDialog;
			_form.StartPosition = FormStartPosition.CenterParent;
			_form.MaximizeBox = _form.MinimizeBox = false;
			_name = AddField("Name", profile.Name);
			_server = AddField("Server", profile.ServerName);
			_user = AddField("User", profile.UserName);
			_password = AddField("Password", profile.Password);
			_password.PasswordChar = '*';
			_database = AddField("Database", profile.DefaultDatabase);
			_trusted.Text = "Trusted connection";
			_trusted.Name = "Trusted";
			_trusted.SetBounds(110, 160, 200, 22);
			// The handler is attached before Checked is set, so a trusted profile fires it at once
			// and opens with user and password disabled.
			_trusted.CheckedChanged += new EventHandler(TrustedChanged);
			_trusted.Checked = profile.UseTrusted;
			_form.Controls.Add(_trusted);
			// Save keeps DialogResult.None so a failed check leaves the dialog open. On success
			// Save sets OK on the form itself.
			Button save = AddButton("Save", 150, DialogResult.None);
			save.Click += new EventHandler(Save);
			_form.AcceptButton = save;
			_form.CancelButton = AddButton("Cancel", 240, DialogResult.Cancel);
		}

		private TextBox AddField(string label, string value)
		{
			// Each field adds a label and a box, so half the count is the number of fields so far.
			// Name sits at 10, Server 40, User 70, Password 100 and Database 130, leaving 160 for
			// the check box.
			int top = 10 + _form.Controls.Count / 2 * 30;
			Label l = new Label();
			l.Text = label;
			l.SetBounds(10, top + 3, 95, 20);
			TextBox t = new TextBox();
			t.Name = label;
			t.Text = value;
			t.SetBounds(110, top, 210, 22);
			_form.Controls.Add(l);
			_form.Controls.Add(t);
			return t;
		}

		private Button AddButton(string text, int left, DialogResult result)
		{
			Button b = new Button();
			b.Text = text;
			b.Name = text;
			b.DialogResult = result;
			b.SetBounds(left, 195, 80, 26);
			_form.Controls.Add(b);
			return b;
		}

		private void TrustedChanged(object sender, EventArgs e)
		{
			_user.Enabled = _password.Enabled = !_trusted.Checked;
		}

		public void Show()
		{
			_form.ShowDialog(MainForm.Instance);
		}

		/// <summary>
		/// A profile needs a name and a server; a renamed profile replaces its old entry and keeps its marks.
		/// </summary>
		private void Save(object sender, EventArgs e)
		{
			if (_name.Text.Trim() == "" || _server.Text.Trim() == "")
			{
				MessageBox.Show(_form, "A profile needs a name and a server.", "Connection Profile");
				return;
			}
			string name = _name.Text.Trim();
			// Only an existing profile (non-empty name) whose name changed counts as renamed. A
			// new profile skips this block.
			if (_profile.Name != "" && _profile.Name != name)
			{
				_profiles.RemoveProfile(_profile.Name);
				_profiles.StartingConnectionName = _profiles.StartingConnectionName == _profile.Name ? name : _profiles.StartingConnectionName;
				_profiles.DefaultConnectionName = _profiles.DefaultConnectionName == _profile.Name ? name : _profiles.DefaultConnectionName;
				AppStorage.SaveSettings(Engine.Instance.AppSettings);
			}
			_profile.Name = name;
			_profile.ServerName = _server.Text.Trim();
			// User name and password are stored untrimmed, unlike the name, server and database.
			_profile.UserName = _user.Text;
			_profile.Password = _password.Text;
			_profile.DefaultDatabase = _database.Text.Trim();
			_profile.UseTrusted = _trusted.Checked;
			_profiles.AddProfile(_profile);
			AppStorage.SaveConnectionProfileList(_profiles, "default");
			_form.DialogResult = DialogResult.OK;
		}
	}
}
