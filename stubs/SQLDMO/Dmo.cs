// Stand-in for SQL-DMO (SQL Server's COM management library): helpers shared by its classes, which do their
// work through System.Data.SqlClient. A Windows path such as c:\x.sql is written below the folder named by the
// environment variable SQLBUDDY_DRIVES (default ~/.sqlbuddy-drives), as <that folder>/c/x.sql.
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;

namespace SQLDMO
{
	internal static class Dmo
	{
		/// <summary>Calls a catalog procedure (parameters as name, value pairs) and returns its result set.</summary>
		public static DataTable Call(string connectionString, string procedure, params object[] args)
		{
			using (SqlConnection conn = new SqlConnection(connectionString))
			using (SqlCommand cmd = Command(conn, procedure, args))
			{
				DataTable table = new DataTable();
				new SqlDataAdapter(cmd).Fill(table);
				return table;
			}
		}

		/// <summary>An object's definition as sp_helptext returns it, its lines joined.</summary>
		public static string HelpText(string connectionString, string name)
		{
			string text = "";
			foreach (DataRow row in Call(connectionString, "sp_helptext", "@objname", name).Rows)
			{
				text += row[0];
			}
			return text;
		}

		public static DataTable Query(string connectionString, string sql)
		{
			DataTable table = new DataTable();
			new SqlDataAdapter(sql, connectionString).Fill(table);
			return table;
		}

		public static SqlCommand Command(SqlConnection conn, string procedure, object[] args)
		{
			SqlCommand cmd = new SqlCommand(procedure, conn);
			cmd.CommandType = CommandType.StoredProcedure;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				cmd.Parameters.AddWithValue((string) args[i], args[i + 1] ?? DBNull.Value);
			}
			return cmd;
		}

		public static string Quote(string name)
		{
			return "[" + name.Replace("]", "]]") + "]";
		}

		/// <summary>Writes a script to the file argument of Script when one is given, and returns it.</summary>
		public static string WriteScript(object file, string script)
		{
			string path = file as string;
			if (!string.IsNullOrEmpty(path))
			{
				path = DrivePaths.MapPath(path);
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
				File.WriteAllText(path, script);
			}
			return script;
		}
	}
}
