/*
 * Saves the active statement's SQL text. It goes to the statement's existing source file, or, for
 * save-as or a statement that has none, to a path chosen in a save dialog. A save through the
 * dialog also records the file's folder as the last save/load folder and adds the path to the
 * recent-file list.
 */
using System.Windows.Forms;
using System.IO;

namespace SqlBuddy.App.Commands
{
	public class SaveStatmentToFile : Command
	{
		private bool _doSaveAs = false;
		private string _fileName = "";


		public SaveStatmentToFile()
		{
			_doSaveAs = false;
		}

		public SaveStatmentToFile(bool doSaveAs)
		{
			_doSaveAs = doSaveAs;
		}

		public SaveStatmentToFile(bool doSaveAs, string fileName)
		{
			_doSaveAs = doSaveAs;
			_fileName = fileName;
		}

		public override void Run()
		{
			DoSave(_doSaveAs);
		}
		private void DoSave(bool doSaveAs)
		{
			if (doSaveAs || Engine.Instance.ActiveSession.ActiveStatement.SourceFile == "")
			{
				// The chosen name is stored back in _fileName, so a later Run of this instance
				// proposes it again. For C:\sql\q.sql, the folder recorded below is C:\sql.
				_fileName = GetFileNameFromUser(_fileName);
				if (_fileName != "")
				{
					Engine.Instance.ActiveSession.ActiveStatement.Save(_fileName);
					Engine.Instance.AppSettings.LastStatementSaveLoadFolder = Directory.GetParent(_fileName).ToString();
					Engine.Instance.AppSettings.AddRecentFile(_fileName);
				}
			}
			else
			{
				Engine.Instance.ActiveSession.ActiveStatement.Save();
			}

		}
		public override bool IsAvailable
		{
			get
			{
				return Engine.Instance.ActiveSession != null;
			}
		}
		public string GetFileNameFromUser(string fileName)
		{
			SaveFileDialog dlg = new SaveFileDialog();
			
			if (Engine.Instance.ActiveSession.ActiveStatement.SourceFile != "")
			{
				// The dialog opens in the folder of the statement's file.
				dlg.InitialDirectory = Path.GetDirectoryName(Engine.Instance.ActiveSession.ActiveStatement.SourceFile);
			}
			else
			{
				dlg.InitialDirectory = Engine.Instance.AppSettings.LastStatementSaveLoadFolder;
			}
			dlg.RestoreDirectory = true;
			dlg.AddExtension = true;
			dlg.Filter = "SQL Files (*.sql)|*.sql| All Files (*.*)|*.*";
			// An empty name means no suggestion was passed, so mydoc.sql is proposed instead.
			if (fileName == "")
			{
				dlg.FileName = "mydoc.sql";
			}
			else
			{
				dlg.FileName = fileName;
			}
			
			DialogResult result = dlg.ShowDialog();
			if (result == DialogResult.Cancel)
				return "";

			return dlg.FileName;
		}


	}
}
