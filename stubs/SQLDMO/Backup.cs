// Stand-in for SQL-DMO's Backup object (Backup interface, BackupClass coclass): SQLBackup sends
// BACKUP DATABASE [Database] TO DISK = <each file of Files> to the given server.
using System;
using System.Data.SqlClient;

namespace SQLDMO
{
	public interface Backup
	{
		string Files { get; set; }
		string Database { get; set; }
		void SQLBackup(SQLServer ServerObject);
	}

	public class BackupClass : Backup
	{
		private string _files = "";
		private string _database = "";

		/// <summary>SQL-DMO's file list: each file in brackets, comma-separated, e.g. "[c:\a.bak],[c:\b.bak]".</summary>
		public string Files
		{
			get { return _files; }
			set { _files = value ?? ""; }
		}

		public string Database
		{
			get { return _database; }
			set { _database = value ?? ""; }
		}

		public void SQLBackup(SQLServer ServerObject)
		{
			string[] files = _files.Trim().TrimStart('[').TrimEnd(']').Split(new string[] { "],[" }, StringSplitOptions.None);
			using (SqlConnection conn = new SqlConnection(((SQLServerClass) ServerObject).ConnectionString))
			using (SqlCommand cmd = new SqlCommand("BACKUP DATABASE " + Dmo.Quote(_database) + " TO ", conn))
			{
				for (int i = 0; i < files.Length; i++)
				{
					cmd.CommandText += (i == 0 ? "" : ", ") + "DISK = @file" + i;
					cmd.Parameters.AddWithValue("@file" + i, files[i]);
				}
				conn.Open();
				cmd.ExecuteNonQuery();
			}
		}
	}
}
