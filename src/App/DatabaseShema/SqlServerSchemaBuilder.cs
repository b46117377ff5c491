using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;

namespace SqlBuddy.App.DatabaseShema
{
	/// <summary>
	/// Fills the schema of a SQL Server through its catalog stored procedures. Each call opens its own
	/// connection in the catalogue it reads, since the session's connection may be busy.
	/// </summary>
	public class SqlServerSchemaBuilder : SchemaBuilder
	{
		private string _connectionString;

		/// <summary>
		/// The databases SQL Server itself ships with.
		/// </summary>
		public static readonly string[] SystemDatabases = { "master", "model", "msdb", "tempdb" };

		/// <summary>
		/// The data file listing T-SQL's built-in functions, one "NAME(param, param)" a line.
		/// </summary>
		public static readonly string SystemFunctionsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.Combine("Data", "SystemFunctions.txt"));

		public SqlServerSchemaBuilder(string connectionString)
		{
			_connectionString = connectionString;
		}

		public override Schema GetSchema()
		{
			Schema schema = new Schema();
			schema.Builder = this;
			return schema;
		}

		public override void Stuff(Schema schema)
		{
			foreach (DataRow row in Call(null, "sp_databases").Rows)
			{
				Catalogue c = new Catalogue();
				c._name = (string)row["DATABASE_NAME"];
				c._isSystem = Array.IndexOf(SystemDatabases, c.Name.ToLower()) >= 0;
				c._myBuilder = this;
				c.Builder = this;
				// sp_databases reports no size for a database the login cannot read.
				c.CanAccess = row["DATABASE_SIZE"] != DBNull.Value;
				c.Size = c.CanAccess ? Convert.ToInt32(row["DATABASE_SIZE"]) : -1;
				c.AddProperty("Name", c.Name);
				c.AddProperty("Size (KB)", c.CanAccess ? c.Size.ToString() : "?");
				c.AddProperty("System", c.IsSystem.ToString());
				c.AddProperty("Accessible", c.CanAccess.ToString());
				schema._catalogues.Add(c);
			}
		}

		public override void Stuff(Catalogue c, TableCollection tables)
		{
			foreach (Table t in ReadTables(c, "'TABLE','SYSTEM TABLE'"))
			{
				tables.Add(t);
			}
		}

		public override void Stuff(Catalogue c, ViewCollection views)
		{
			foreach (View v in ReadTables(c, "'VIEW'"))
			{
				views.Add(v);
			}
		}

		/// <summary>
		/// sp_tables with @table_type, a list of quoted types; a VIEW row becomes a View.
		/// </summary>
		private ArrayList ReadTables(Catalogue c, string types)
		{
			ArrayList list = new ArrayList();
			foreach (DataRow row in Call(c.Name, "sp_tables", "@table_type", types).Rows)
			{
				string type = (string)row["TABLE_TYPE"];
				string owner = Text(row["TABLE_OWNER"]);
				bool isSystem = type == "SYSTEM TABLE" || IsSystemOwner(owner);
				Table t = type == "VIEW" ? new View(c, (string)row["TABLE_NAME"], isSystem) : new Table(c, (string)row["TABLE_NAME"], isSystem);
				t.Owner = owner;
				t.Builder = this;
				t.AddProperty("Name", t.Name);
				t.AddProperty("Owner", owner);
				t.AddProperty("Type", type);
				list.Add(t);
			}
			return list;
		}

		public override void Stuff(Table table)
		{
			StuffColumns(table);
		}

		public override void Stuff(View view)
		{
			StuffColumns(view);
		}

		/// <summary>
		/// sp_columns for the columns, sp_pkeys and sp_fkeys (as the foreign key table) for the keys,
		/// and sp_helptext with @columnname for the formula of a computed column.
		/// </summary>
		private void StuffColumns(Table table)
		{
			string db = table._context.Name;
			Hashtable pkeys = new Hashtable();
			Hashtable fkeys = new Hashtable();
			if (!(table is View))
			{
				foreach (DataRow row in Call(db, "sp_pkeys", "@table_name", table.Name, "@table_owner", table.Owner).Rows)
				{
					pkeys[row["COLUMN_NAME"]] = row["PK_NAME"];
				}
				foreach (DataRow row in Call(db, "sp_fkeys", "@fktable_name", table.Name, "@fktable_owner", table.Owner).Rows)
				{
					fkeys[row["FKCOLUMN_NAME"]] = row["PKTABLE_NAME"] + "." + row["PKCOLUMN_NAME"];
				}
			}
			foreach (DataRow row in Call(db, "sp_columns", "@table_name", table.Name, "@table_owner", table.Owner).Rows)
			{
				string name = (string)row["COLUMN_NAME"];
				string typeName = (string)row["TYPE_NAME"];
				bool identity = typeName.EndsWith(" identity");
				if (identity)
				{
					typeName = typeName.Substring(0, typeName.Length - " identity".Length);
				}
				int length = Number(row["LENGTH"]);
				int precision = Number(row["PRECISION"]);
				Column col = new Column(table._context, name, table.IsSystem, typeName, ColumnWidth(Number(row["DATA_TYPE"]), precision, length));
				col.Builder = this;
				col.DataType = typeName;
				col.Length = length;
				col.AllowNulls = Number(row["NULLABLE"]) == 1;
				col.DefaultValue = Text(row["COLUMN_DEF"]);
				col.IsAutoIncrement = identity;
				col.InPrimaryKey = pkeys.ContainsKey(name);
				col.InForeignKey = fkeys.ContainsKey(name);
				string formula = row["COLUMN_DEF"] == DBNull.Value && !(table is View) ? ComputedFormula(db, table, name) : null;
				col.IsComputed = formula != null;

				col.AddProperty("Name", name);
				col.AddProperty("Type", typeName);
				col.AddProperty("Width", col.Width.ToString());
				col.AddProperty("Precision", precision.ToString());
				col.AddProperty("Scale", Text(row["SCALE"]));
				col.AddProperty("Allow Nulls", col.AllowNulls.ToString());
				col.AddProperty("Default", col.DefaultValue);
				col.AddProperty("Identity", identity.ToString());
				col.AddProperty("Primary Key", col.InPrimaryKey ? (string)pkeys[name] : "");
				col.AddProperty("References", col.InForeignKey ? (string)fkeys[name] : "");
				col.AddProperty("Formula", formula == null ? "" : formula);
				table.Columns.Add(col);
			}
		}

		/// <summary>
		/// A character or binary column's width is its size in characters (PRECISION); any other
		/// column's is its size in bytes (LENGTH).
		/// </summary>
		public static int ColumnWidth(int odbcType, int precision, int length)
		{
			// ODBC types: CHAR 1, VARCHAR 12, LONGVARCHAR -1, WCHAR -8, WVARCHAR -9, WLONGVARCHAR -10,
			// BINARY -2, VARBINARY -3, LONGVARBINARY -4.
			switch (odbcType)
			{
				case 1: case 12: case -1: case -8: case -9: case -10: case -2: case -3: case -4:
					return precision;
				default:
					return length;
			}
		}

		/// <summary>
		/// The definition of a computed column; sp_helptext raises an error for any other column.
		/// </summary>
		private string ComputedFormula(string db, Table table, string column)
		{
			try
			{
				return HelpText(db, Qualified(table), column);
			}
			catch (SqlException)
			{
				return null;
			}
		}

		/// <summary>
		/// sp_stored_procedures lists procedures as "name;1" and functions as "name;0".
		/// </summary>
		public override void Stuff(Catalogue c, StoredProcedureCollection procedures)
		{
			foreach (DataRow row in Call(c.Name, "sp_stored_procedures").Rows)
			{
				string[] name = ((string)row["PROCEDURE_NAME"]).Split(';');
				if (name.Length > 1 && name[1] == "0")
				{
					continue;
				}
				StoredProcedure proc = new StoredProcedure(c, name[0], IsSystemOwner(Text(row["PROCEDURE_OWNER"])));
				proc.Owner = Text(row["PROCEDURE_OWNER"]);
				proc.Builder = this;
				proc.AddProperty("Name", proc.Name);
				proc.AddProperty("Owner", proc.Owner);
				proc.AddProperty("Remarks", Text(row["REMARKS"]));
				procedures.Add(proc);
			}
		}

		public override void StuffUserFunctions(Catalogue c, FunctionCollection functions)
		{
			foreach (DataRow row in Call(c.Name, "sp_stored_procedures").Rows)
			{
				string owner = Text(row["PROCEDURE_OWNER"]);
				string[] name = ((string)row["PROCEDURE_NAME"]).Split(';');
				if (name.Length > 1 && name[1] == "0" && !IsSystemOwner(owner))
				{
					Function f = new Function();
					f._context = c;
					f._name = name[0];
					f.Owner = owner;
					f.Builder = this;
					f.AddProperty("Name", f.Name);
					f.AddProperty("Owner", owner);
					functions.Add(f);
				}
			}
		}

		public override void Stuff(StoredProcedure proc, ArrayList parameters)
		{
			foreach (DataRow row in ProcColumns(proc._context.Name, proc.Name, proc.Owner))
			{
				ProcParam p = new ProcParam();
				p._context = proc._context;
				p._name = (string)row["COLUMN_NAME"];
				p.Builder = this;
				p.DataType = (string)row["TYPE_NAME"];
				p.Length = Number(row["LENGTH"]);
				p.IsOutput = IsOutput(Number(row["COLUMN_TYPE"]));
				p.AddProperty("Name", p.Name);
				p.AddProperty("Type", p.DataType);
				p.AddProperty("Length", p.Length.ToString());
				p.AddProperty("Direction", p.IsOutput ? "Output" : "Input");
				parameters.Add(p);
			}
		}

		public override void Stuff(Function f, ArrayList parameters)
		{
			foreach (DataRow row in ProcColumns(f._context.Name, f.Name, f.Owner))
			{
				FunctionParam p = new FunctionParam();
				p._context = f._context;
				p._name = (string)row["COLUMN_NAME"];
				p.Builder = this;
				p.DataType = (string)row["TYPE_NAME"];
				p.Length = Text(row["LENGTH"]);
				p.IsOutput = IsOutput(Number(row["COLUMN_TYPE"]));
				p.Direction = p.IsOutput ? "Output" : "Input";
				p.AddProperty("Name", p.Name);
				p.AddProperty("Type", p.DataType);
				p.AddProperty("Length", p.Length);
				p.AddProperty("Direction", p.Direction);
				parameters.Add(p);
			}
		}

		/// <summary>
		/// sp_sproc_columns rows that are parameters: the return value (5) and result columns (3) are
		/// left out.
		/// </summary>
		private ArrayList ProcColumns(string db, string name, string owner)
		{
			ArrayList rows = new ArrayList();
			foreach (DataRow row in Call(db, "sp_sproc_columns", "@procedure_name", name, "@procedure_owner", owner).Rows)
			{
				int type = Number(row["COLUMN_TYPE"]);
				if (type != 3 && type != 5)
				{
					rows.Add(row);
				}
			}
			return rows;
		}

		/// <summary>
		/// COLUMN_TYPE 2 is SQL_PARAM_INPUT_OUTPUT, how SQL Server reports an OUTPUT parameter; 4 is
		/// SQL_PARAM_OUTPUT.
		/// </summary>
		public static bool IsOutput(int columnType)
		{
			return columnType == 2 || columnType == 4;
		}

		/// <summary>
		/// The built-in functions from the data file; blank lines are skipped.
		/// </summary>
		public override void Stuff(Catalogue c, FunctionCollection functions)
		{
			foreach (string line in File.ReadAllLines(SystemFunctionsFile))
			{
				if (line.Trim() != "")
				{
					functions.Add(ParseSystemFunction(c, line));
				}
			}
		}

		/// <summary>
		/// "DATEADD(datepart, number, date)" gives DATEADD with three parameters.
		/// </summary>
		public static Function ParseSystemFunction(Catalogue c, string line)
		{
			int open = line.IndexOf('(');
			Function f = new Function();
			f._context = c;
			f._isSystem = true;
			f._name = (open < 0 ? line : line.Substring(0, open)).Trim();
			f.AddProperty("Name", f.Name);
			f.AddProperty("Syntax", line.Trim());
			ArrayList parameters = new ArrayList();
			if (open >= 0)
			{
				foreach (string name in line.Substring(open + 1).TrimEnd().TrimEnd(')').Split(','))
				{
					if (name.Trim() != "")
					{
						FunctionParam p = new FunctionParam();
						p._context = c;
						p._isSystem = true;
						p._name = name.Trim();
						p.Direction = "Input";
						p.AddProperty("Name", p.Name);
						parameters.Add(p);
					}
				}
			}
			f.SetParameters((FunctionParam[])parameters.ToArray(typeof(FunctionParam)));
			return f;
		}

		/// <summary>
		/// An object's text through sp_helptext (a computed column's when column is given), its lines joined.
		/// </summary>
		public string HelpText(string db, string objectName, string column)
		{
			string text = "";
			DataTable lines = column == null ? Call(db, "sp_helptext", "@objname", objectName) : Call(db, "sp_helptext", "@objname", objectName, "@columnname", column);
			foreach (DataRow row in lines.Rows)
			{
				text += row[0];
			}
			return text;
		}

		/// <summary>
		/// Runs a catalog procedure in database db (the login's default when null) with name/value
		/// pairs as parameters, on a connection of its own.
		/// </summary>
		private DataTable Call(string db, string procedure, params string[] args)
		{
			SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder(_connectionString);
			if (db != null)
			{
				csb.InitialCatalog = db;
			}
			using (SqlConnection conn = new SqlConnection(csb.ConnectionString))
			{
				SqlCommand cmd = new SqlCommand(procedure, conn);
				cmd.CommandType = CommandType.StoredProcedure;
				for (int i = 0; i < args.Length; i += 2)
				{
					cmd.Parameters.AddWithValue(args[i], args[i + 1] == null || args[i + 1] == "?" ? (object)DBNull.Value : args[i + 1]);
				}
				DataTable result = new DataTable();
				new SqlDataAdapter(cmd).Fill(result);
				return result;
			}
		}

		/// <summary>
		/// "[owner].[name]", or "[name]" when the owner is not known.
		/// </summary>
		public static string Qualified(SchemaObject o)
		{
			return (o.Owner == null || o.Owner == "?" || o.Owner == "" ? "" : Quote(o.Owner) + ".") + Quote(o.Name);
		}

		public static string Quote(string name)
		{
			return "[" + name.Replace("]", "]]") + "]";
		}

		private static bool IsSystemOwner(string owner)
		{
			return owner == "sys" || owner == "INFORMATION_SCHEMA";
		}

		private static string Text(object value)
		{
			return value == DBNull.Value ? "" : value.ToString();
		}

		private static int Number(object value)
		{
			return value == DBNull.Value ? 0 : Convert.ToInt32(value);
		}
	}
}
