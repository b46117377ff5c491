using System;
using System.Data;
using System.Data.SqlClient;
using SqlBuddy.App.DatabaseShema;

namespace SqlBuddy.App
{
	/// <summary>
	/// A session's connection to SQL Server, opened from the connection string Login builds.
	/// Statements run with no time-out: a user stops a long statement with "Stop Execution".
	/// </summary>
	public class Database
	{
		public event NotificationHandler CatalogueChangedEvent;

		private string _connectionString = "";
		private SqlConnection _connection;

		/// <summary>
		/// Opens the connection; a failure throws, with the server's reason as the message.
		/// </summary>
		public void Initialise(string connectionString)
		{
			_connectionString = connectionString;
			_connection = new SqlConnection(connectionString);
			_connection.Open();
		}

		internal SqlConnection Connection
		{
			get { return _connection; }
		}

		public bool IsLive
		{
			get { return _connection != null && _connection.State == ConnectionState.Open; }
		}

		public void Close()
		{
			if (_connection != null)
			{
				_connection.Close();
			}
		}

		/// <summary>
		/// Replaces the connection after a stopped or broken run with a new one in the same database.
		/// The old one is left to its caller to close.
		/// </summary>
		internal void Reopen()
		{
			string catalog = _connection.Database;
			_connection = new SqlConnection(_connectionString);
			_connection.Open();
			if (catalog != "" && catalog != _connection.Database)
			{
				_connection.ChangeDatabase(catalog);
			}
		}

		public string ServerName
		{
			get { return _connection.DataSource; }
		}

		/// <summary>
		/// The connection's current database; setting it switches database and raises CatalogueChangedEvent.
		/// </summary>
		public string CatalogToUse
		{
			get { return _connection.Database; }
			set
			{
				_connection.ChangeDatabase(value);
				if (CatalogueChangedEvent != null)
				{
					CatalogueChangedEvent();
				}
			}
		}

		/// <summary>
		/// Runs SQL that returns nothing the caller needs; server errors throw.
		/// </summary>
		public void Execute(string sql)
		{
			SqlCommand cmd = new SqlCommand(sql, _connection);
			cmd.CommandTimeout = 0;
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Writes a result table's added, changed and deleted rows back, using the SELECT that filled it.
		/// </summary>
		public void UpdateDataTable(DataTable table, string sql)
		{
			SqlDataAdapter adapter = new SqlDataAdapter(sql, _connection);
			new SqlCommandBuilder(adapter);
			adapter.Update(table);
		}

		/// <summary>
		/// Built anew on each read, through its own connections, so it shows what the server has now;
		/// its parts are read from the server when first asked for.
		/// </summary>
		public Schema Schema
		{
			get { return new SqlServerSchemaBuilder(_connectionString).GetSchema(); }
		}

		/// <summary>
		/// Null when the schema has no catalogue of the connection's database.
		/// </summary>
		public Catalogue CurrentCatalog
		{
			get { return Schema.FindCatalogue(CatalogToUse); }
		}

		public ISchemaScripter SchemaScripter
		{
			get { return new SqlServerSchemaScripter(); }
		}
	}
}
