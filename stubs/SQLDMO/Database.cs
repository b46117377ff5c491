// Stand-in for SQL-DMO's Databases collection and Database object: the list comes from sp_databases, a
// database's tables and procedures from sp_tables / sp_stored_procedures run in it, and Transfer copies the
// chosen tables (schema and rows), views and procedures into the destination database on the destination server.
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

namespace SQLDMO
{
	public class Databases : IEnumerable
	{
		private ArrayList _items = new ArrayList();

		internal Databases(SQLServerClass server, string connectionString)
		{
			foreach (DataRow row in Dmo.Call(connectionString, "sp_databases").Rows)
			{
				_items.Add(new Database(server, (string) row["DATABASE_NAME"]));
			}
		}

		public int Count
		{
			get { return _items.Count; }
		}

		/// <summary>The database of that name; Owner is not used.</summary>
		public Database Item(object Index, object Owner)
		{
			foreach (Database db in _items)
			{
				if (string.Equals(db.Name, (string) Index, StringComparison.OrdinalIgnoreCase))
				{
					return db;
				}
			}
			throw new ArgumentException("[SQL-DMO]The name '" + Index + "' was not found in the Databases collection.");
		}

		public IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}
	}

	public class Database
	{
		private SQLServerClass _server;
		private string _name;

		internal Database(SQLServerClass server, string name)
		{
			_server = server;
			_name = name;
		}

		public string Name
		{
			get { return _name; }
		}

		internal string ConnectionString
		{
			get
			{
				SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(_server.ConnectionString);
				builder.InitialCatalog = _name;
				return builder.ConnectionString;
			}
		}

		public Tables Tables
		{
			get { return new Tables(ConnectionString); }
		}

		public StoredProcedures StoredProcedures
		{
			get { return new StoredProcedures(ConnectionString); }
		}

		/// <summary>
		/// Copies the objects the transfer names (or all of a kind, per its CopyAll flags) to its destination:
		/// each table's schema and rows, then views and procedures from their sp_helptext definitions.
		/// </summary>
		public void Transfer(Transfer2 TransferObject)
		{
			Transfer2Class t = (Transfer2Class) TransferObject;
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(_server.ConnectionString);
			builder.DataSource = t.DestServer;
			builder.InitialCatalog = t.DestDatabase;
			builder.IntegratedSecurity = t.DestUseTrustedConnection;
			using (SqlConnection dest = new SqlConnection(builder.ConnectionString))
			{
				dest.Open();
				foreach (Table table in Tables)
				{
					if (t.CopyAllObjects || t.CopyAllTables || t.Names(SQLDMO_OBJECT_TYPE.SQLDMOObj_UserTable).Contains(table.Name))
					{
						Copy(dest, t, "TABLE", table.Name, table.CreateText(table.Name));
						if (t.CopyData != SQLDMO_COPYDATA_TYPE.SQLDMOCopyData_False)
						{
							CopyRows(dest, table.Name, t.CopyData == SQLDMO_COPYDATA_TYPE.SQLDMOCopyData_Replace);
						}
					}
				}
				if (t.CopyAllObjects || t.CopyAllViews)
				{
					foreach (DataRow view in Dmo.Call(ConnectionString, "sp_tables", "@table_type", "'VIEW'").Rows)
					{
						Copy(dest, t, "VIEW", (string) view["TABLE_NAME"], Dmo.HelpText(ConnectionString, (string) view["TABLE_NAME"]));
					}
				}
				foreach (StoredProcedure proc in StoredProcedures)
				{
					if (t.CopyAllObjects || t.CopyAllStoredProcedures || t.Names(SQLDMO_OBJECT_TYPE.SQLDMOObj_StoredProcedure).Contains(proc.Name))
					{
						Copy(dest, t, "PROCEDURE", proc.Name, Dmo.HelpText(ConnectionString, proc.Name));
					}
				}
			}
		}

		/// <summary>Creates one object in the destination when the transfer copies schema, dropping it first if asked.</summary>
		private static void Copy(SqlConnection dest, Transfer2Class t, string kind, string name, string createText)
		{
			if (t.CopySchema)
			{
				if (t.DropDestObjectsFirst)
				{
					new SqlCommand("DROP " + kind + " IF EXISTS " + Dmo.Quote(name), dest).ExecuteNonQuery();
				}
				new SqlCommand(createText, dest).ExecuteNonQuery();
			}
		}

		private void CopyRows(SqlConnection dest, string table, bool replace)
		{
			DataTable rows = Dmo.Query(ConnectionString, "SELECT * FROM " + Dmo.Quote(table));
			if (replace)
			{
				new SqlCommand("DELETE FROM " + Dmo.Quote(table), dest).ExecuteNonQuery();
			}
			string columns = "", values = "";
			foreach (DataColumn col in rows.Columns)
			{
				columns += (columns == "" ? "" : ", ") + Dmo.Quote(col.ColumnName);
				values += (values == "" ? "" : ", ") + "@p" + col.Ordinal;
			}
			foreach (DataRow row in rows.Rows)
			{
				SqlCommand insert = new SqlCommand("INSERT INTO " + Dmo.Quote(table) + " (" + columns + ") VALUES (" + values + ")", dest);
				foreach (DataColumn col in rows.Columns)
				{
					insert.Parameters.AddWithValue("@p" + col.Ordinal, row[col]);
				}
				insert.ExecuteNonQuery();
			}
		}
	}
}
