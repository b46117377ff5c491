/*
 * Reads a whole file, strips its library header with LibraryHeader.ExtractFrom, and inserts the
 * rest into the given session form's editor.
 */
using System.IO;
using SqlBuddy.GUI;
using SqlBuddy.GUI.EditingUI;
using SqlBuddy.GUI.SessionUI;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for InsertFileIntoStatement.
	/// </summary>
	public class InsertFileIntoStatement : Command
	{
		private SessionForm2 _control;
		private string _file;

        public InsertFileIntoStatement(string filename, SessionForm2 control) 
        {
            _file = filename;
			_control = control;
        }

        public override void Run()
        {
			TextReader reader = File.OpenText(_file);
			// The header is parsed from the full text. Only RemainingFileContents reaches the
			// editor, so header lines never appear in the statement.
			LibraryHeader header = LibraryHeader.ExtractFrom(reader.ReadToEnd());
			_control.InsertText(header.RemainingFileContents);
			reader.Close();
        }

        public override bool IsAvailable
        {
            get
            {
                return Engine.Instance.ActiveSession != null;
            }
        }
    }
}
