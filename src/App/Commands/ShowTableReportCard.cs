/*
 * Writes a small HTML page listing a table's columns, saves it in the working directory as the
 * table name plus "_report.html", and opens it with the shell.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.IO;
using System.Diagnostics;

using SqlBuddy.App.DatabaseShema;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for ShowTableReportCard.
	/// </summary>
	public class ShowTableReportCard : Command
	{
		Database _db;
		Table _table;

		public ShowTableReportCard( Database database, Table table )
		{
			_db = database;
			_table = table;
		}

		public override void Run()
		{
			StringBuilder buff = new StringBuilder();

			buff.Append("<html><body>");
			buff.Append("<h1>" + _table.Name + "</h1><hr>");
			foreach ( Column col in _table.Columns )
			{
				// Each column appears as name, type and width in parentheses, for example "Id:
				// int(4)".
				buff.Append("<br><b>" + col.Name + ":</b> " + col.TypeName +"(" + col.Width +")" );
			}
			buff.Append("</body></html>");
			try
			{
				// The file name comes straight from the table name. Different tables get different
				// files, and rerunning for the same table overwrites its file.
				string name = _table.Name + "_report.html";
				TextWriter sw = File.CreateText(name);
				sw.Write(buff.ToString());
				sw.Close();
				Process.Start(name);
			}
			catch(System.Exception e)
			{
				MessageBox.Show("There were errors showing the report card: " + e.Message);
			}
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
