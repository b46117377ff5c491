/*
 * Loads a SQL file into the active statement, taking the path either from the constructor or from
 * an open dialog. Run first calls PromptAndSaveThenContinue so that unsaved edits can be saved,
 * and only Cancel there stops the load. A picked file's folder is stored in the app settings for
 * the next dialog. Each load that succeeds adds the path to the recent-file list.
 */
using System.IO;
using System.Windows.Forms;

namespace SqlBuddy.App.Commands
{
	public class LoadStatementFromFile : Command
	{
		private string _fileToLoad;

		public LoadStatementFromFile()
		{
			_fileToLoad = null;
		}

		public LoadStatementFromFile(string fileToLoad)
		{
			_fileToLoad = fileToLoad;
		}

		public override void Run()
		{
			if (_fileToLoad == null)
			{
				// The dialog opens only after the save prompt, so cancelling the prompt never
				// shows it. An empty result means the dialog was not confirmed, and nothing is
				// loaded.
				if (PromptAndSaveThenContinue() )
				{
					_fileToLoad = GetFileToLoadFromUser();
					if (_fileToLoad != "")
					{
						DoLoad();
					}
				}
			}
			else
			{
				if (PromptAndSaveThenContinue())
					DoLoad();
			}
		}

		private void DoLoad()
		{
			Assert.Precondition(File.Exists(_fileToLoad), "Can't load a file that doesn't exist");
			// Any exception from Load or AddRecentFile is caught below and reported as an invalid
			// SQL file. The recent list is updated only after Load has returned.
			try
			{
				if (Engine.Instance.ActiveSession != null && Engine.Instance.ActiveStatement != null)
				{
					Engine.Instance.ActiveStatement.Load(_fileToLoad);
					Engine.Instance.AppSettings.AddRecentFile(_fileToLoad);
				}
				else
				{
					MessageBox.Show("Please open a database session before trying to load a file.");
				}
			}
			catch
			{
				MessageBox.Show(string.Format("{0} is not a valid sql file", _fileToLoad), "Error",MessageBoxButtons.OK,MessageBoxIcon.Error );
			}
		}
		private bool PromptAndSaveThenContinue()
		{
			bool proceed = true;
			// No prompt appears when there is no active statement or it has no unsaved changes.
			// Choosing No also leaves proceed true, so the load goes ahead without saving.
			if (Engine.Instance.ActiveStatement != null && Engine.Instance.ActiveStatement.RequiresSave)
			{
				DialogResult res = MessageBox.Show("Do you wish to save current file before loading another?", "Question?", MessageBoxButtons.YesNoCancel);
				if (res == DialogResult.Yes)
				{
					new SaveStatmentToFile().Run();
					proceed = true;
				}
				else if (res == DialogResult.Cancel)
				{
					proceed = false;
				}
			}
			return proceed;
		}
		
		public override bool IsAvailable
		{
			get
			{
				return Engine.Instance.ActiveSession != null;
			}
		}

		private string GetFileToLoadFromUser()
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.InitialDirectory = Engine.Instance.AppSettings.LastStatementSaveLoadFolder;
			dlg.RestoreDirectory = true;
			dlg.Filter = "SQL Files (*.sql)|*.sql| All Files (*.*)|*.*";

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				if (dlg.FileName != "")
				{
					Engine.Instance.AppSettings.LastStatementSaveLoadFolder = Directory.GetParent(dlg.FileName).ToString();
				}
				return dlg.FileName;
			}
			return "";
		}

	}
}
