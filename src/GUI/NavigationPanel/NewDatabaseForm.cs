/*
 * Dialog on DatabaseDialog whose controls back the NewDatabaseUI members one to one, so a
 * presenter such as CreateDB reads and writes the form only through that interface. Only a change
 * of the database name raises Updated, through OnUpdated. The other fields are read when needed.
 */
using System;
using System.Windows.Forms;

namespace SqlBuddy.GUI.NavigationPanel
{
	/// <summary>
	/// What CreateDB needs of its dialog; Updated is raised when the name changes.
	/// </summary>
	public interface NewDatabaseUI
	{
		event EventHandler Ok;
		event EventHandler Cancelled;
		event EventHandler Updated;
		string DbName { get; set; }
		string FileName { get; set; }
		string DataFile { get; set; }
		string LogFile { get; set; }
		int DataSizeInitial { get; set; }
		int DataGrowth { get; set; }
		int LogInitialSize { get; set; }
		int LogGrowth { get; set; }
		bool DataOnPrimary { get; }
		void DoShow();
		void DoHide();
	}

	/// <summary>
	/// Dialog for a new database: name, data and log files, sizes and growth in MB.
	/// </summary>
	public class NewDatabaseForm : DatabaseDialog, NewDatabaseUI
	{
		private TextBox _name, _fileName, _dataFile, _logFile;
		private NumericUpDown _dataSize, _dataGrowth, _logSize, _logGrowth;
		private CheckBox _primary;

		public NewDatabaseForm() : base("New Database")
		{
			_name = AddField("Name", new TextBox());
			_name.TextChanged += new EventHandler(OnUpdated);
			_fileName = AddField("Logical file name", new TextBox());
			_dataFile = AddField("Data file", new TextBox());
			_dataSize = AddNumber("Data size (MB)");
			_dataGrowth = AddNumber("Data growth (MB)");
			_primary = AddField("Data on PRIMARY", new CheckBox());
			// Data starts on PRIMARY. DataOnPrimary has no setter, so only the user can clear it.
			_primary.Checked = true;
			_logFile = AddField("Log file", new TextBox());
			_logSize = AddNumber("Log size (MB)");
			_logGrowth = AddNumber("Log growth (MB)");
			AddButtons();
		}

		/// <summary>
		/// Text values pass through untrimmed, and an empty box gives "" rather than null.
		/// </summary>
		public string DbName { get { return _name.Text; } set { _name.Text = value; } }
		public string FileName { get { return _fileName.Text; } set { _fileName.Text = value; } }
		public string DataFile { get { return _dataFile.Text; } set { _dataFile.Text = value; } }
		public string LogFile { get { return _logFile.Text; } set { _logFile.Text = value; } }
		/// <summary>
		/// NumericUpDown holds decimals, so the getters cast to int. A setter given a value outside
		/// the control's Minimum to Maximum range throws ArgumentOutOfRangeException.
		/// </summary>
		public int DataSizeInitial { get { return (int)_dataSize.Value; } set { _dataSize.Value = value; } }
		public int DataGrowth { get { return (int)_dataGrowth.Value; } set { _dataGrowth.Value = value; } }
		public int LogInitialSize { get { return (int)_logSize.Value; } set { _logSize.Value = value; } }
		public int LogGrowth { get { return (int)_logGrowth.Value; } set { _logGrowth.Value = value; } }
		public bool DataOnPrimary { get { return _primary.Checked; } }
	}
}
