/*
 * Holds the settings for a new database and its log file and turns them into a CREATE DATABASE
 * script run from master. Names are bracketed with any ] doubled, and file paths are single-quoted
 * with any ' doubled, so such characters stay inside their delimiters.
 */
using System;
using SqlBuddy.GUI;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for CreateDatabase.
	/// </summary>
	public class CreateDatabase : SqlCommand
	{
		public string DbName = "";
		public bool DbOnPrimary = false;
		public string DbFileName = "";
		public string DbPhysicalName = "";
		public int DbSize = 0;
		public int DbFileGrowth = 0;

		public string LogName = "";
		public string LogPhysicalName = "";
		public string LogFileName = "";
		public int LogSize = 0;
		public int LogFileGrowth=0;

		public string GetSql()
		{
			string sql =  "USE MASTER\n\n";
			sql += "CREATE DATABASE [" + EscapeName(DbName) + "] ON ";
			if (DbOnPrimary)
			{
				// PRIMARY places the data file in the primary filegroup.
				sql += " PRIMARY ";
			}
			sql += "(";

			sql += "\nNAME = [" + EscapeName(DbFileName) + "],";
			sql += "\nFILENAME = '" + EscapeLiteral(DbPhysicalName) + "',";				
			// Sizes and growth are written as bare integers, so SQL Server reads them in its
			// default unit, megabytes. A zero is written as 0.
			sql += "\nSIZE = " + DbSize.ToString() + ",";
			sql += "\nFILEGROWTH = " + DbFileGrowth.ToString() ;
			sql += "\n)";

			sql += "\n\nLOG ON (";

			sql += "\nNAME = [" + EscapeName(LogName) + "] ,";
			sql += "\nFILENAME = '" + EscapeLiteral(LogPhysicalName) + "',";				
			sql += "\nSIZE = " + LogSize.ToString() + ",";
			sql += "\nFILEGROWTH = " + LogFileGrowth.ToString() ;
			sql += "\n)";
			return sql;
			

		}

		/// <summary>
		/// For example a]b becomes a]]b and is then wrapped as [a]]b]. A null value becomes an
		/// empty name.
		/// </summary>
		private static string EscapeName(string value)
		{
			return value == null ? "" : value.Replace("]", "]]");
		}

		private static string EscapeLiteral(string value)
		{
			return value == null ? "" : value.Replace("'", "''");
		}
	}
}
