// Stand-in for SQL-DMO's SQLServer object (SQLServer interface, SQLServerClass coclass) and its Registry:
// Connect opens a System.Data.SqlClient connection (Windows authentication when LoginSecure is set) and the
// rest asks that server.
using System.Data;
using System.Data.SqlClient;

namespace SQLDMO
{
	public interface SQLServer
	{
		bool LoginSecure { get; set; }
		void Connect(object ServerName, object Login, object Password);
		void DisConnect();
		Databases Databases { get; }
		Registry Registry { get; }
	}

	public class SQLServerClass : SQLServer
	{
		private bool _loginSecure;
		private string _connectionString;

		public bool LoginSecure
		{
			get { return _loginSecure; }
			set { _loginSecure = value; }
		}

		/// <summary>Logs in to the server; a refused login throws the server's error.</summary>
		public void Connect(object ServerName, object Login, object Password)
		{
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
			builder.DataSource = (string) ServerName ?? "";
			builder.IntegratedSecurity = _loginSecure;
			if (!_loginSecure)
			{
				builder.UserID = (string) Login ?? "";
				builder.Password = (string) Password ?? "";
			}
			builder.Pooling = false;
			using (SqlConnection conn = new SqlConnection(builder.ConnectionString))
			{
				conn.Open();
			}
			_connectionString = builder.ConnectionString;
		}

		/// <summary>Forgets the login; the object can be connected again.</summary>
		public void DisConnect()
		{
			_connectionString = null;
		}

		public Databases Databases
		{
			get { return new Databases(this, ConnectionString); }
		}

		public Registry Registry
		{
			get { return new Registry(ConnectionString); }
		}

		internal string ConnectionString
		{
			get
			{
				if (_connectionString == null)
				{
					throw new System.InvalidOperationException("[SQL-DMO]This object is not connected to a server.");
				}
				return _connectionString;
			}
		}
	}

	/// <summary>The server's registry settings, read through xp_instance_regread.</summary>
	public class Registry
	{
		private string _connectionString;

		internal Registry(string connectionString)
		{
			_connectionString = connectionString;
		}

		public string SQLDataRoot
		{
			get
			{
				using (SqlConnection conn = new SqlConnection(_connectionString))
				using (SqlCommand cmd = Dmo.Command(conn, "master.dbo.xp_instance_regread", new object[] { "@rootkey", "HKEY_LOCAL_MACHINE", "@key", @"SOFTWARE\Microsoft\MSSQLServer\Setup", "@value_name", "SQLDataRoot" }))
				{
					SqlParameter value = cmd.Parameters.Add("@value", SqlDbType.NVarChar, 512);
					value.Direction = ParameterDirection.Output;
					conn.Open();
					cmd.ExecuteNonQuery();
					return value.Value as string ?? "";
				}
			}
		}
	}
}
