/*
 * Builds one HTML page describing a catalogue's non-system tables, views and stored procedures. It
 * writes the page to a file in the working directory and opens it with the shell's handler for
 * .html. The database name comes from the active session at construction or from the caller, but
 * the catalogue is always looked up in the active session's schema. Tables list properties and
 * columns, views list the same without defaults, and procedures list properties and parameter
 * names.
 */
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

using SqlBuddy.App.DatabaseShema;
using SqlBuddy.GUI;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for GenerateSchemaReport.
	/// </summary>
	public class GenerateSchemaReport : Command
	{
		private string _dbName;
		/// <summary>
		/// This constructor reads the active session immediately, so a session must exist when the
		/// command is created, not only when it runs.
		/// </summary>
		public GenerateSchemaReport()
		{
			_dbName = Engine.Instance.ActiveSession.DatabaseName;
		}

		public GenerateSchemaReport( string databaseName )
		{
			_dbName = databaseName;
		}

		public override void Run()
		{
			// The catalogue named by _dbName is read from the active session's schema, whatever
			// database the session is in.
			Catalogue cat = Engine.Instance.ActiveSession.Database.Schema.FindCatalogue(_dbName);
			string report = "";
			// The cursor is set back to default in both the success and the error branch of the
			// file write below.
			MainForm.Instance.Cursor = Cursors.WaitCursor;

			// The inline script defines ShowHide, which toggles one element's display, and
			// ShowAll, which sets every hidden element on the page back to inline.
			report += "<html><head><title>SqlBuddy Schema Report</title>\r\n\t\t\t\t\t "
				+ "<script>function ShowHide(aDiv){ if ( aDiv.style.display == 'none' ){ aDiv.style.display='inline';} else{ aDiv.style.display='none';} } function ShowAll(){ var i; for ( i = 0; i < document.all.length; i++ ){ if ( document.all[i].style.display == 'none' ) { document.all[i].style.display = 'inline';}}}</script>\r\n\t\t\t\t\t "
				+ "<STYLE TYPE='text/css'>BODY, TD, P { font-family: 'arial'; font-size: .9em;} HR{border: 1px solid darkred} P{margin-top: 2px;} H2 { color: 'darkblue'; } H3{font-size: 1.2em; margin:0px; padding: 0px;} A{ color: 'red'; text-decoration\t: 'underline' } .ShowHide{ color: 'darkred'; font-size: 1em; }</STYLE>\r\n\t\t\t\t\t "
				+ "</head><body>";
			report += "<b>Simple Schema Report from SqlBuddy ( <a href='http://project-home.example'>http://project-home.example</a> )</b> - " + System.DateTime.Now;
			report += "<h1>Database: " + _dbName + "</h1><hr>";

			report += "<P>This is a simplistic schema report for your selected database. \r\n\t\t\t\t\t\t "
				+ "This feature has been thrown in for now, but if you have any specific reporting needs then please let us know, and we'll see what we can do. Contact me at <a href='mailto:maintainer@mail.example'>maintainer@mail.example</a> or log in on the project home page (shown in report header)";
			report += "<h2>Tables</h2>";
			report += "<p><a href='javascript: ShowAll()'>Show All</a></p>";

			// System tables are skipped. Each remaining table gets its properties in a two-column
			// table, then its columns, with primary-key columns in bold.
			foreach ( Table t in cat.Tables )
			{
				if ( ! t.IsSystem )
				{
					report += "<h3>" + t.Name + "</h3>";
					report += "<table>";
					foreach ( SchemaObjectProperty prop in t.Properties )
					{
						report += "<tr><td><i>" + prop.Name + "</i></td><td>" + prop.Value + "</td></tr>";
					}
					report += "</table>\n\n";
					report += "<p><b>Columns</b>";
					report += "</p><table cellspacing='0' cellpadding='4'>";
					report += "<tr bgcolor='silver'><td>Name</td><td>Type</td><td>Length</td><td>Default</td><td>Allow Nulls</td></tr>";
					foreach ( Column col in t.Columns )
					{
						report += "<tr>";
						// Each table column row has five cells: name, type, width, default, and
						// AllowNulls as True or False.
						report += "<td>" + (col.InPrimaryKey ? "<b>" + col.Name + "</b>" : col.Name) + "</td><td>" + col.TypeName + "</td><td>" + col.Width  + "</td><td>" + col.DefaultValue + "</td><td>" + col.AllowNulls.ToString() + "</td>";
						report += "</tr>";
					}
					report += "</table></div><br>";
				}
			}

			report += "<hr><h2>Views</h2>";
			foreach ( DatabaseShema.View v in cat.Views )
			{
				if ( ! v.IsSystem )
				{
					report += "<h3>" + v.Name + "</h3>";
					report += "<table>";
					foreach ( SchemaObjectProperty prop in v.Properties )
					{
                        report += "<tr><td><i>" + prop.Name + "</i></td><td>" + prop.Value + "</td></tr>";
                    }
					report += "</table>";
					report += "</p>";
					report += "<p><table>";
					foreach ( Column col in v.Columns )
					{
						report += "<tr>";
						// View rows carry four cells and leave out the default value that table
						// rows include.
						report += "<td>" + (col.InPrimaryKey ? "<b>" + col.Name + "</b>" : col.Name) + "</td><td>" + col.TypeName + "</td><td>" + col.Width  + "</td><td>" + col.AllowNulls.ToString() + "</td>";
						report += "</tr>";
					}
					report += "</table></p>";
				}
			}

			report += "<hr><h2>Sprocs</h2>";
			foreach ( StoredProcedure sp in cat.StoredProcedures )
			{
				if ( ! sp.IsSystem )
				{
					report += "<h3>" + sp.Name + "</h3>";
					report += "<table>";
					foreach ( SchemaObjectProperty prop in sp.Properties )
					{
						report += "<tr><td>" + prop.Name + "</td><td>" + prop.Value + "</td></tr>";
					}
					report += "</table>";
					report += "<p><b>Parameters</b><table>";
					foreach ( ProcParam param in sp.Parameters )
					{
						// Only each parameter's name is written, one per row.
						report += "<tr><td>" + param.Name + "</td></tr>";
					}
					report += "</table></p>";
				}
			}
			report += "<hr><p>End of Report</body></html>";

			try
			{
				// The file name is fixed and relative, so each report overwrites the previous one
				// in the current working directory.
				TextWriter writer = File.CreateText("schemareporttmp.html");
				writer.Write(report);
				writer.Close();
				// Starting a process on a file name opens it with the program associated with
				// .html.
				Process.Start("schemareporttmp.html");
				MainForm.Instance.Cursor = Cursors.Default;
			}
			catch ( System.Exception e )
			{
				MainForm.Instance.Cursor = Cursors.Default;
				MessageBox.Show("There were errors showing the schema report: " + e.Message);
			}


		}

		public override bool IsAvailable
		{
			get
			{
				// Checks only that a session is open, which both Run and the parameterless
				// constructor rely on.
				return Engine.Instance.ActiveSession != null;
			}
		}
	}
}
