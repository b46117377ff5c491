/*
 * Dialog on DatabaseDialog that backs RestoreDatabaseUI with two text boxes and a check box, plus
 * a browse button beside the backup file box. A presenter such as RestoreDB fills and reads it
 * through the interface.
 */
using System;
using System.Windows.Forms;

namespace SqlBuddy.GUI.NavigationPanel
{
	/// <summary>
	/// What RestoreDB needs of its dialog.
	/// </summary>
	public interface RestoreDatabaseUI
	{
		event EventHandler Ok;
		event EventHandler Cancelled;
		string DestDatabase { get; set; }
		string RestoreFile { get; set; }
		bool ForceRestore { get; set; }
		string DefaultRestorePath { set; }
		void DoShow();
		void DoHide();
	}

	/// <summary>
	/// Dialog for a restore: destination database, backup file (browsed from DefaultRestorePath)
	/// and whether to replace an existing database.
	/// </summary>
	public class RestoreDatabaseForm : DatabaseDialog, RestoreDatabaseUI
	{
		private TextBox _database, _file;
		private CheckBox _force;
		private string _defaultPath = "";

		public RestoreDatabaseForm() : base("Restore Database")
		{
			_database = AddField("Destination", new TextBox());
			_file = AddField("Backup file", new TextBox());
			// The box is narrowed by 35 pixels so the 30-pixel button fits in the row AddField
			// gave it, 5 pixels to its right at the same top.
			_file.Width -= 35;
			Button browse = new Button();
			browse.Text = "...";
			browse.SetBounds(_file.Right + 5, _file.Top, 30, 22);
			browse.Click += new EventHandler(Browse);
			Controls.Add(browse);
			_force = AddField("Replace existing", new CheckBox());
			AddButtons();
		}

		private void Browse(object sender, EventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = "Backup files (*.bak)|*.bak|All files (*.*)|*.*";
			// Until DefaultRestorePath is set the directory is "" and the dialog picks its own
			// starting folder. A cancelled dialog leaves the file box unchanged.
			dialog.InitialDirectory = _defaultPath;
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				_file.Text = dialog.FileName;
			}
		}

		public string DestDatabase { get { return _database.Text; } set { _database.Text = value; } }
		public string RestoreFile { get { return _file.Text; } set { _file.Text = value; } }
		public bool ForceRestore { get { return _force.Checked; } set { _force.Checked = value; } }
		public string DefaultRestorePath { set { _defaultPath = value; } }
	}
}
