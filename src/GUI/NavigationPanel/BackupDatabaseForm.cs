using System;
using System.Windows.Forms;

namespace SqlBuddy.GUI.NavigationPanel
{
	/// <summary>
	/// What BackupDB needs of its dialog; Updated is raised when the database changes.
	/// </summary>
	public interface BackupDatabaseUI
	{
		event EventHandler Ok;
		event EventHandler Cancelled;
		event EventHandler Updated;
		string[] AvailableDatabases { set; }
		string DatabaseToBackup { get; set; }
		string BackupFile { get; set; }
		void DoShow();
		void DoHide();
	}

	/// <summary>
	/// Dialog choosing the database to back up and the backup file. The database starts as "".
	/// </summary>
	public class BackupDatabaseForm : DatabaseDialog, BackupDatabaseUI
	{
		private ComboBox _database;
		private TextBox _file;

		public BackupDatabaseForm() : base("Backup Database")
		{
			_database = AddField("Database", new ComboBox());
			_database.TextChanged += new EventHandler(OnUpdated);
			_file = AddField("Backup file", new TextBox());
			AddButtons();
		}

		public string[] AvailableDatabases
		{
			set
			{
				_database.Items.Clear();
				_database.Items.AddRange(value);
			}
		}

		public string DatabaseToBackup { get { return _database.Text; } set { _database.Text = value; } }
		public string BackupFile { get { return _file.Text; } set { _file.Text = value; } }
	}
}
