/*
 * Builds T-SQL text for schema objects, each script ending in a GO line. Names come from
 * SqlServerSchemaBuilder's Qualified and Quote. A table's CREATE is assembled from its columns and
 * their name/value properties. Views and procedures are fetched whole through HelpText and only
 * edited for ALTER.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlBuddy.App.DatabaseShema
{
	/// <summary>
	/// T-SQL scripts: a table's CREATE from its columns, a view's or procedure's from its text
	/// (sp_helptext through the builder that made it), and DROP for each.
	/// </summary>
	public class SqlServerSchemaScripter : ISchemaScripter
	{
		public SqlServerSchemaScripter()
		{
		}

		/// <summary>
		/// Drop is tested first, so a view or table is dropped without reading its text. A view is
		/// told from a table only by its runtime type, and a plain table accepts only Create and
		/// Drop.
		/// </summary>
		public string ScriptObject(Table table, DbScriptType type)
		{
			string name = SqlServerSchemaBuilder.Qualified(table);
			if (type == DbScriptType.Drop)
			{
				return "DROP " + (table is View ? "VIEW " : "TABLE ") + name + "\r\nGO\r\n";
			}
			if (table is View)
			{
				return ScriptText(table, type);
			}
			if (type != DbScriptType.Create)
			{
				throw new NotSupportedException("A table is scripted only as Create or Drop.");
			}

			StringBuilder sql = new StringBuilder("CREATE TABLE " + name + " (\r\n");
			string keys = "", pkName = "", foreignKeys = "";
			foreach (Column col in table.Columns)
			{
				sql.Append("\t" + SqlServerSchemaBuilder.Quote(col.Name) + " ");
				// A computed column is written as its Formula alone. The continue also skips the
				// key checks below, so such a column never joins the primary or foreign keys.
				if (col.IsComputed)
				{
					sql.Append("AS " + Property(col, "Formula") + ",\r\n");
					continue;
				}
				sql.Append(TypeDeclaration(col.TypeName, col.Width, Property(col, "Precision"), Property(col, "Scale")));
				sql.Append(col.IsAutoIncrement ? " IDENTITY" : "");
				sql.Append(Property(col, "Default") != "" ? " DEFAULT " + Property(col, "Default") : "");
				sql.Append(col.AllowNulls ? " NULL,\r\n" : " NOT NULL,\r\n");
				if (col.InPrimaryKey)
				{
					keys += (keys == "" ? "" : ", ") + SqlServerSchemaBuilder.Quote(col.Name);
					// Each key column overwrites pkName, so the constraint takes the last key
					// column's Primary Key property. An empty one leaves the key unnamed.
					pkName = Property(col, "Primary Key");
				}
				if (col.InForeignKey)
				{
					string reference = Property(col, "References");
					// Splits at the last dot: "dbo.Orders.Id" gives table "dbo.Orders" and column
					// "Id". A value without a dot makes dot -1, and Substring then throws.
					int dot = reference.LastIndexOf('.');
					foreignKeys += "\tFOREIGN KEY (" + SqlServerSchemaBuilder.Quote(col.Name) + ") REFERENCES "
						+ SqlServerSchemaBuilder.Quote(reference.Substring(0, dot)) + " (" + SqlServerSchemaBuilder.Quote(reference.Substring(dot + 1)) + "),\r\n";
				}
			}
			if (keys != "")
			{
				sql.Append("\t" + (pkName != "" ? "CONSTRAINT " + SqlServerSchemaBuilder.Quote(pkName) + " " : "") + "PRIMARY KEY (" + keys + "),\r\n");
			}
			sql.Append(foreignKeys);
			// The last definition loses its comma.
			sql.Length -= 3;
			sql.Append("\r\n)\r\nGO\r\n");
			return sql.ToString();
		}

		public string ScriptObject(StoredProcedure proc, DbScriptType type)
		{
			if (type == DbScriptType.Drop)
			{
				return "DROP PROCEDURE " + SqlServerSchemaBuilder.Qualified(proc) + "\r\nGO\r\n";
			}
			return ScriptText(proc, type);
		}

		/// <summary>
		/// The object's own CREATE text; Alter turns its first CREATE into ALTER.
		/// </summary>
		private string ScriptText(SchemaObject o, DbScriptType type)
		{
			string text = ((SqlServerSchemaBuilder)o.Builder).HelpText(o._context.Name, SqlServerSchemaBuilder.Qualified(o), null);
			if (type == DbScriptType.Alter)
			{
				text = new Regex(@"\bCREATE\b", RegexOptions.IgnoreCase).Replace(text, "ALTER", 1);
			}
			return text + "\r\nGO\r\n";
		}

		/// <summary>
		/// varchar(50), nvarchar(max), decimal(18, 2), int.
		/// </summary>
		public static string TypeDeclaration(string typeName, int width, string precision, string scale)
		{
			switch (typeName.ToLower())
			{
				case "char": case "varchar": case "nchar": case "nvarchar": case "binary": case "varbinary":
					// Widths 1 to 8000 are kept, so varchar of width 50 gives varchar(50). A width
					// of 0, -1 or above 8000 gives varchar(max).
					return typeName + "(" + (width <= 0 || width > 8000 ? "max" : width.ToString()) + ")";
				case "decimal": case "numeric":
					return typeName + "(" + precision + ", " + scale + ")";
				default:
					return typeName;
			}
		}

		/// <summary>
		/// The first property with that exact, case-sensitive name wins. A missing one gives "",
		/// which is why callers compare with "" and not null.
		/// </summary>
		private static string Property(SchemaObject o, string name)
		{
			foreach (SchemaObjectProperty p in o.Properties)
			{
				if (p.Name == name)
				{
					return p.Value;
				}
			}
			return "";
		}
	}
}
