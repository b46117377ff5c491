/*
 * User control whose list Fill rebuilds from a folder path held both in the text box and in the
 * SnippetLibraryDefaultPath setting. Browse and Enter go through Choose, which saves the setting
 * before listing. Refresh lists the box's text again without saving. The context menu and
 * double-click act on the single selected file, whose full path is kept in the row's Tag.
 */
using System;
using System.IO;
using System.Windows.Forms;
using SqlBuddy.App;
using SqlBuddy.App.Commands;

namespace SqlBuddy.GUI
{
	/// <summary>
	/// Files pad: the .sql files under the snippet library folder with their library headers.
	/// Double-click inserts a file into the active session's window.
	/// </summary>
	public class SnippetLibraryForm : UserControl
	{
		private TextBox _folder = new TextBox();
		private ListView _files = new ListView();

		public SnippetLibraryForm()
		{
			Panel top = new Panel();
			top.Dock = DockStyle.Top;
			top.Height = 26;
			Button browse = new Button();
			browse.Text = "...";
			browse.Dock = DockStyle.Right;
			browse.Width = 30;
			browse.Click += new EventHandler(Browse);
			_folder.Dock = DockStyle.Fill;
			_folder.KeyDown += new KeyEventHandler(FolderKeyDown);
			// The filling control is added before the docked ones because WinForms docks from the
			// last-added control back, so the top strip and the button take their space first.
			top.Controls.Add(_folder);
			top.Controls.Add(browse);
			_files.Dock = DockStyle.Fill;
			_files.View = System.Windows.Forms.View.Details;
			_files.FullRowSelect = true;
			_files.MultiSelect = false;
			_files.Columns.Add("File", 120, HorizontalAlignment.Left);
			_files.Columns.Add("Keywords", 100, HorizontalAlignment.Left);
			_files.Columns.Add("Description", 200, HorizontalAlignment.Left);
			_files.DoubleClick += new EventHandler(Insert);
			// The three source control items share one handler, which tells them apart by their
			// text.
			_files.ContextMenu = new ContextMenu(new MenuItem[] {
				new MenuItem("Insert Into Statement", new EventHandler(Insert)),
				new MenuItem("Check Out", new EventHandler(SourceControl)),
				new MenuItem("Check In", new EventHandler(SourceControl)),
				new MenuItem("Get Latest", new EventHandler(SourceControl)),
				new MenuItem("Refresh", new EventHandler(Reload)) });
			Controls.Add(_files);
			Controls.Add(top);
			Fill(Engine.Instance.AppSettings.SnippetLibraryDefaultPath);
		}

		/// <summary>
		/// Lists every .sql file under the folder (sub-folders too); a missing folder lists nothing.
		/// </summary>
		private void Fill(string folder)
		{
			_folder.Text = folder;
			_files.Items.Clear();
			if (folder == "" || !Directory.Exists(folder))
			{
				return;
			}
			string[] names = Directory.GetFiles(folder, "*.sql", SearchOption.AllDirectories);
			// The full paths are sorted, so the files of one subfolder stay together.
			Array.Sort(names);
			foreach (string file in names)
			{
				LibraryHeader header;
				try
				{
					// The whole file is read for its header. A read or parse failure shows its
					// message as the description, so one bad file does not stop the listing.
					header = LibraryHeader.ExtractFrom(File.ReadAllText(file));
				}
				catch (Exception e)
				{
					header = new LibraryHeader();
					header.Description = e.Message;
				}
				// Paths are shown relative to the folder: "C:\lib" and "C:\lib\sub\a.sql" give
				// "sub\a.sql". A folder typed as "C:\lib\" gives the same after TrimStart.
				ListViewItem item = new ListViewItem(new string[] { file.Substring(folder.Length).TrimStart(Path.DirectorySeparatorChar), header.Keywords, header.Description });
				item.Tag = file;
				_files.Items.Add(item);
			}
		}

		private void Browse(object sender, EventArgs e)
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			dialog.SelectedPath = _folder.Text;
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				Choose(dialog.SelectedPath);
			}
		}

		private void FolderKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				Choose(_folder.Text.Trim());
			}
		}

		/// <summary>
		/// Lists the folder and keeps it as the snippet library folder.
		/// </summary>
		private void Choose(string folder)
		{
			// The folder is saved even when it does not exist, and Fill then lists nothing.
			Engine.Instance.AppSettings.SnippetLibraryDefaultPath = folder;
			AppStorage.SaveSettings(Engine.Instance.AppSettings);
			Fill(folder);
		}

		private void Reload(object sender, EventArgs e)
		{
			Fill(_folder.Text);
		}

		private string SelectedFile
		{
			get
			{
				return _files.SelectedItems.Count == 0 ? null : (string)_files.SelectedItems[0].Tag;
			}
		}

		private void Insert(object sender, EventArgs e)
		{
			if (SelectedFile == null)
			{
				return;
			}
			SessionUI.SessionForm2 window = Engine.Instance.ActiveSession == null ? null : SessionSelector.FindWindow(Engine.Instance.ActiveSession);
			if (window == null)
			{
				MessageBox.Show("Please open a session to insert the file into.");
				return;
			}
			new InsertFileIntoStatement(SelectedFile, window).Run();
		}

		/// <summary>
		/// Runs the source control command named by the menu item on the selected file.
		/// </summary>
		private void SourceControl(object sender, EventArgs e)
		{
			if (SelectedFile == null)
			{
				return;
			}
			string text = ((MenuItem)sender).Text;
			// Only the file name is kept, so "C:\lib\sub\a.sql" becomes "$/a.sql" whatever the
			// subfolder.
			string item = "$/" + Path.GetFileName(SelectedFile);
			// Any text other than Check Out or Check In runs GetLatest.
			Command command = text == "Check Out" ? new CheckOutFile(item) : text == "Check In" ? (Command)new CheckInFile(item) : new GetLatest(item);
			try
			{
				command.Run();
			}
			catch (Exception ex)
			{
				MessageBox.Show(text + " failed: " + ex.Message);
			}
		}
	}
}
