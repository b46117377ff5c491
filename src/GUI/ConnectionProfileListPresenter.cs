/*
 * Non-modal window over the profile list, loaded once from storage as "default". Every button
 * works on the single selected row through Selected, whose Tag is the profile itself. Actions are
 * commands run through RunAndRefresh, which rebuilds the rows with Fill and refreshes the main
 * window's rebar. Each handler writes to storage itself where needed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SqlBuddy.App;
using SqlBuddy.App.Commands;
using SqlBuddy.GUI;

namespace SqlBuddy.App.Presenters
{
	/// <summary>
	/// Window listing the profiles of the "default" list, with the commands that act on them.
	/// </summary>
	public class ConnectionProfileListPresenter
	{
		/// <summary>
		/// Commands change this one instance, and the handlers write it back under the same
		/// "default" name.
		/// </summary>
		private ConnectionProfileList _profiles;
		private Form _form = new Form();
		private ListView _list = new ListView();

		public ConnectionProfileListPresenter()
		{
			_profiles = AppStorage.LoadConnectionProfileList("default");
			_form.Text = "Connection Profiles";
			_form.Name = "ConnectionProfileList";
			_form.ClientSize = new Size(640, 300);
			_form.StartPosition = FormStartPosition.CenterParent;
			_list.View = System.Windows.Forms.View.Details;
			_list.FullRowSelect = true;
			_list.MultiSelect = false;
			_list.HideSelection = false;
			_list.SetBounds(8, 8, 520, 284);
			_list.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			foreach (string column in new string[] { "Name", "Server", "User", "Database", "Marks" })
			{
				_list.Columns.Add(column, 100, HorizontalAlignment.Left);
			}
			_list.DoubleClick += new EventHandler(Connect);
			_form.Controls.Add(_list);
			AddButton("Connect", new EventHandler(Connect));
			AddButton("New", new EventHandler(New));
			AddButton("Edit", new EventHandler(Edit));
			AddButton("Remove", new EventHandler(Remove));
			AddButton("Set Default", new EventHandler(SetDefault));
			AddButton("Set Startup", new EventHandler(SetStartup));
			AddButton("Close", new EventHandler(Close));
		}

		private void AddButton(string text, EventHandler handler)
		{
			Button b = new Button();
			b.Text = text;
			b.Name = text;
			// Tops follow the order of adding. The list is control 0, so Connect lands at 8, New
			// at 40, and Close, the seventh button, at 200.
			b.SetBounds(536, 8 + (_form.Controls.Count - 1) * 32, 96, 26);
			b.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			b.Click += handler;
			_form.Controls.Add(b);
		}

		public void Show()
		{
			Fill();
			_form.Show(MainForm.Instance);
		}

		/// <summary>
		/// Lists the profiles, marking the default and startup ones, and keeps the selection by name.
		/// </summary>
		private void Fill()
		{
			// Clear discards the items, so the selection is kept by name and restored as each row
			// is added.
			string selected = Selected == null ? null : Selected.Name;
			_list.Items.Clear();
			foreach (ConnectionProfile p in _profiles.Connections)
			{
				// Both marks give "default startup". Trim drops the trailing space when only
				// "default" applies.
				string marks = (p.Name == _profiles.DefaultConnectionName ? "default " : "") + (p.Name == _profiles.StartingConnectionName ? "startup" : "");
				ListViewItem item = new ListViewItem(new string[] { p.Name, p.ServerName, p.UseTrusted ? "(trusted)" : p.UserName, p.DefaultDatabase, marks.Trim() });
				item.Tag = p;
				_list.Items.Add(item);
				item.Selected = p.Name == selected;
			}
		}

		private ConnectionProfile Selected
		{
			get
			{
				return _list.SelectedItems.Count == 0 ? null : (ConnectionProfile)_list.SelectedItems[0].Tag;
			}
		}

		/// <summary>
		/// Runs the command, if there is one, then refreshes the list.
		/// </summary>
		private void RunAndRefresh(Command command)
		{
			if (command != null)
			{
				command.Run();
			}
			Fill();
			if (MainForm.Instance != null)
			{
				MainForm.Instance.RefreshReBar();
			}
		}

		private void Connect(object sender, EventArgs e)
		{
			if (Selected == null)
			{
				return;
			}
			// TryLogin runs on the UI thread under a wait cursor. The window closes only after a
			// successful login and otherwise stays open for another try.
			TryLogin login = new TryLogin(Selected);
			_form.Cursor = Cursors.WaitCursor;
			login.Run();
			_form.Cursor = Cursors.Default;
			if (login.CompletedOk)
			{
				_form.Close();
			}
		}

		private void New(object sender, EventArgs e)
		{
			// A fresh profile has an empty name, so the edit dialog's Save adds it instead of
			// treating it as a rename.
			RunAndRefresh(new EditConnectionProfile(_profiles, new ConnectionProfile()));
		}

		private void Edit(object sender, EventArgs e)
		{
			RunAndRefresh(Selected == null ? null : new EditConnectionProfile(_profiles, Selected));
		}

		/// <summary>
		/// Once removed (the user may say No), the profile stops being the default or startup one.
		/// </summary>
		private void Remove(object sender, EventArgs e)
		{
			// The command may leave the profile in place, so FindProfile decides afterwards
			// whether the marks must go. The default mark is cleared and saved here. The startup
			// mark is cleared through RunAndRefresh, which refreshes the rows in every case.
			ConnectionProfile p = Selected;
			if (p != null)
			{
				new RemoveConnectionProfile(_profiles, p).Run();
				AppStorage.SaveConnectionProfileList(_profiles, "default");
			}
			if (p != null && _profiles.FindProfile(p.Name) == null && _profiles.DefaultConnectionName == p.Name)
			{
				new SetDefaultProfileName("", _profiles).Run();
				AppStorage.SaveSettings(Engine.Instance.AppSettings);
			}
			RunAndRefresh(p != null && _profiles.FindProfile(p.Name) == null && _profiles.StartingConnectionName == p.Name ? new SetStartupProfileName("", _profiles) : null);
		}

		/// <summary>
		/// The default name is an application setting, so the settings are saved straight away too.
		/// </summary>
		private void SetDefault(object sender, EventArgs e)
		{
			RunAndRefresh(Selected == null ? null : new SetDefaultProfileName(Selected.Name, _profiles));
			// Settings are saved even when nothing was selected and no command ran.
			AppStorage.SaveSettings(Engine.Instance.AppSettings);
		}

		private void SetStartup(object sender, EventArgs e)
		{
			RunAndRefresh(Selected == null ? null : new SetStartupProfileName(Selected.Name, _profiles));
		}

		private void Close(object sender, EventArgs e)
		{
			_form.Close();
		}
	}
}
