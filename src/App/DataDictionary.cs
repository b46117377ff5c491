using System;
using System.Collections;
using SqlBuddy.App.DatabaseShema;
using SqlBuddy.GUI.Selector;

namespace SqlBuddy.App
{
	/// <summary>
	/// Names of a session's databases and of the current database's objects, read from the
	/// connection's schema. The database names are kept until Refresh, so the next read asks the server again.
	/// </summary>
	public class DataDictionary
	{
		private static readonly string[] SetOptionNames = {
			"ANSI_DEFAULTS", "ANSI_NULL_DFLT_OFF", "ANSI_NULL_DFLT_ON", "ANSI_NULLS", "ANSI_PADDING",
			"ANSI_WARNINGS", "ARITHABORT", "ARITHIGNORE", "CONCAT_NULL_YIELDS_NULL", "CONTEXT_INFO",
			"CURSOR_CLOSE_ON_COMMIT", "DATEFIRST", "DATEFORMAT", "DEADLOCK_PRIORITY", "FIPS_FLAGGER",
			"FMTONLY", "FORCEPLAN", "IDENTITY_INSERT", "IMPLICIT_TRANSACTIONS", "LANGUAGE", "LOCK_TIMEOUT",
			"NOCOUNT", "NOEXEC", "NUMERIC_ROUNDABORT", "OFFSETS", "PARSEONLY", "QUERY_GOVERNOR_COST_LIMIT",
			"QUOTED_IDENTIFIER", "REMOTE_PROC_TRANSACTIONS", "ROWCOUNT", "SHOWPLAN_ALL", "SHOWPLAN_TEXT",
			"SHOWPLAN_XML", "STATISTICS IO", "STATISTICS PROFILE", "STATISTICS TIME", "STATISTICS XML",
			"TEXTSIZE", "TRANSACTION ISOLATION LEVEL", "XACT_ABORT" };

		private Database _database;
		private IList _databases;

		public DataDictionary(Database database)
		{
			_database = database;
		}

		/// <summary>
		/// The current database's catalogue, read from the server anew on each read; null when the schema
		/// doesn't list it.
		/// </summary>
		internal Catalogue Catalogue
		{
			get { return _database.CurrentCatalog; }
		}

		public IList Databases
		{
			get
			{
				if (_databases == null)
				{
					_databases = Names(_database.Schema.Catalogues);
				}
				return _databases;
			}
		}

		public ArrayList Tables
		{
			get
			{
				Catalogue c = Catalogue;
				return c == null ? new ArrayList() : Names(c.Tables);
			}
		}

		public IList StoredProcedures
		{
			get
			{
				Catalogue c = Catalogue;
				return c == null ? new ArrayList() : Names(c.StoredProcedures);
			}
		}

		/// <summary>
		/// The column names of a table or view of the current database, or a procedure's parameter names;
		/// none when there is no such object.
		/// </summary>
		public ICollection GetColumnsFor(string table)
		{
			return DatabaseObject.Parse(table, this).Children;
		}

		/// <summary>
		/// T-SQL's SET options, for the SQL helper.
		/// </summary>
		public HelperList SetOptions
		{
			get
			{
				HelperList list = new HelperList();
				list.Name = "Set Options";
				list.AddRange(SetOptionNames);
				return list;
			}
		}

		public void Refresh()
		{
			_databases = null;
		}

		private static ArrayList Names(IEnumerable items)
		{
			ArrayList names = new ArrayList();
			foreach (SchemaObject o in items)
			{
				names.Add(o.Name);
			}
			return names;
		}
	}
}
