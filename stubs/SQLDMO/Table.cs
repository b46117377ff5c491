// Stand-in for SQL-DMO's Tables collection, Table object and its Columns: built from sp_tables, sp_columns and
// sp_pkeys run in the table's database (a column knows whether it is in the primary key); Script returns (and
// writes to its file argument) CREATE or DROP text.
using System;
using System.Collections;
using System.Data;
using System.Text;

namespace SQLDMO
{
	public class Tables : IEnumerable
	{
		private ArrayList _items = new ArrayList();

		internal Tables(string connectionString)
		{
			foreach (DataRow row in Dmo.Call(connectionString, "sp_tables", "@table_type", "'TABLE'").Rows)
			{
				_items.Add(new Table(connectionString, (string) row["TABLE_NAME"], row["TABLE_OWNER"] as string ?? ""));
			}
		}

		/// <summary>The table of that name; Owner is not used.</summary>
		public Table Item(object Index, object Owner)
		{
			foreach (Table table in _items)
			{
				if (string.Equals(table.Name, (string) Index, StringComparison.OrdinalIgnoreCase))
				{
					return table;
				}
			}
			throw new ArgumentException("[SQL-DMO]The name '" + Index + "' was not found in the Tables collection.");
		}

		public IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}
	}

	public class Table
	{
		private string _connectionString;
		private string _name;
		private string _owner;

		internal Table(string connectionString, string name, string owner)
		{
			_connectionString = connectionString;
			_name = name;
			_owner = owner;
		}

		public string Name
		{
			get { return _name; }
		}

		public string Owner
		{
			get { return _owner; }
		}

		public SQLDMO_OBJECT_TYPE TypeOf
		{
			get { return SQLDMO_OBJECT_TYPE.SQLDMOObj_UserTable; }
		}

		public Columns Columns
		{
			get { return new Columns(Dmo.Call(_connectionString, "sp_columns", "@table_name", _name), Dmo.Call(_connectionString, "sp_pkeys", "@table_name", _name)); }
		}

		/// <summary>CREATE TABLE (with its primary key) or DROP TABLE text, each ending in GO.</summary>
		public string Script(SQLDMO_SCRIPT_TYPE ScriptType, object ScriptFilePath, object NewName, SQLDMO_SCRIPT2_TYPE Script2Type)
		{
			string name = string.IsNullOrEmpty(NewName as string) ? _name : (string) NewName;
			// Only the Drop flag of ScriptType is read here, and Script2Type is ignored; SQL-DMO's
			// Table.Script also acts on its other script flags.
			string text = ScriptType == SQLDMO_SCRIPT_TYPE.SQLDMOScript_Drop ? "DROP TABLE " + Dmo.Quote(name) : CreateText(name);
			return Dmo.WriteScript(ScriptFilePath, text + Environment.NewLine + "GO" + Environment.NewLine);
		}

		/// <summary>CREATE TABLE under the given name, from sp_columns and sp_pkeys.</summary>
		internal string CreateText(string name)
		{
			StringBuilder sql = new StringBuilder("CREATE TABLE " + Dmo.Quote(name) + " (" + Environment.NewLine);
			string separator = "";
			foreach (Column col in Columns)
			{
				sql.Append(separator + "\t" + Dmo.Quote(col.Name) + " " + col.Datatype);
				if (col.HasLength)
				{
					sql.Append(" (" + (col.Length <= 0 || col.Length > 8000 ? "max" : col.Length.ToString()) + ")");
				}
				else if (col.Datatype == "decimal" || col.Datatype == "numeric")
				{
					sql.Append(" (" + col.NumericPrecision + ", " + col.NumericScale + ")");
				}
				// Every identity column is scripted as IDENTITY (1, 1) here, where SQL-DMO scripts
				// the column's own seed and increment.
				sql.Append(col.Identity ? " IDENTITY (1, 1)" : "");
				sql.Append(col.AllowNulls ? " NULL" : " NOT NULL");
				separator = "," + Environment.NewLine;
			}
			string keys = "";
			DataTable pkeys = Dmo.Call(_connectionString, "sp_pkeys", "@table_name", _name);
			pkeys.DefaultView.Sort = "KEY_SEQ";
			foreach (DataRowView key in pkeys.DefaultView)
			{
				keys += (keys == "" ? "" : ", ") + Dmo.Quote((string) key["COLUMN_NAME"]);
			}
			if (keys != "")
			{
				// The key constraint is named PK_ followed by the scripted name, where SQL-DMO
				// scripts the constraint's own name.
				sql.Append(separator + "\tCONSTRAINT " + Dmo.Quote("PK_" + name) + " PRIMARY KEY (" + keys + ")");
			}
			return sql.Append(Environment.NewLine + ")").ToString();
		}
	}

	public class Columns : IEnumerable
	{
		private ArrayList _items = new ArrayList();

		internal Columns(DataTable rows, DataTable pkeys)
		{
			rows.DefaultView.Sort = "ORDINAL_POSITION";
			foreach (DataRowView row in rows.DefaultView)
			{
				_items.Add(new Column(row.Row, pkeys.Select("COLUMN_NAME = '" + ((string) row["COLUMN_NAME"]).Replace("'", "''") + "'").Length > 0));
			}
		}

		public IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}
	}

	/// <summary>A column as sp_columns describes it.</summary>
	public class Column
	{
		private DataRow _row;
		private bool _inPrimaryKey;

		internal Column(DataRow row, bool inPrimaryKey)
		{
			_row = row;
			_inPrimaryKey = inPrimaryKey;
		}

		public bool InPrimaryKey
		{
			get { return _inPrimaryKey; }
		}

		public string Name
		{
			get { return (string) _row["COLUMN_NAME"]; }
		}

		/// <summary>The type name without sp_columns' " identity" suffix.</summary>
		public string Datatype
		{
			get { return ((string) _row["TYPE_NAME"]).Replace(" identity", ""); }
		}

		/// <summary>Characters for character types, bytes for the others.</summary>
		public int Length
		{
			get { return Convert.ToInt32(_row[HasLength ? "PRECISION" : "LENGTH"]); }
		}

		internal bool HasLength
		{
			get { return Array.IndexOf(new string[] { "binary", "char", "nchar", "nvarchar", "varbinary", "varchar" }, Datatype) >= 0; }
		}

		internal bool Identity
		{
			get { return ((string) _row["TYPE_NAME"]).EndsWith(" identity"); }
		}

		internal bool AllowNulls
		{
			get { return Convert.ToInt32(_row["NULLABLE"]) != 0; }
		}

		public int NumericPrecision
		{
			get { return Convert.ToInt32(_row["PRECISION"]); }
		}

		public object NumericScale
		{
			get { return _row["SCALE"]; }
		}
	}
}
