// Stand-in for SQL-DMO's StoredProcedures collection and StoredProcedure object: listed by sp_stored_procedures
// in the procedure's database; Script returns (and writes to its file argument) the procedure's text from
// sp_helptext, or its DROP PROCEDURE.
using System;
using System.Collections;
using System.Data;

namespace SQLDMO
{
	public class StoredProcedures : IEnumerable
	{
		private ArrayList _items = new ArrayList();

		internal StoredProcedures(string connectionString)
		{
			foreach (DataRow row in Dmo.Call(connectionString, "sp_stored_procedures").Rows)
			{
				// A procedure's name ends in its number ";1", a function's in ";0"; system procedures are owned by sys.
				string name = (string) row["PROCEDURE_NAME"];
				if (name.EndsWith(";1") && (string) row["PROCEDURE_OWNER"] != "sys")
				{
					_items.Add(new StoredProcedure(connectionString, name.Substring(0, name.Length - 2)));
				}
			}
		}

		/// <summary>The procedure of that name; Owner is not used.</summary>
		public StoredProcedure Item(object Index, object Owner)
		{
			foreach (StoredProcedure proc in _items)
			{
				if (string.Equals(proc.Name, (string) Index, StringComparison.OrdinalIgnoreCase))
				{
					return proc;
				}
			}
			throw new ArgumentException("[SQL-DMO]The name '" + Index + "' was not found in the StoredProcedures collection.");
		}

		public IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}
	}

	public class StoredProcedure
	{
		private string _connectionString;
		private string _name;

		internal StoredProcedure(string connectionString, string name)
		{
			_connectionString = connectionString;
			_name = name;
		}

		public string Name
		{
			get { return _name; }
		}

		/// <summary>The procedure's CREATE text, or its DROP PROCEDURE, ending in GO.</summary>
		public string Script(SQLDMO_SCRIPT_TYPE ScriptType, object ScriptFilePath, SQLDMO_SCRIPT2_TYPE Script2Type)
		{
			string text = ScriptType == SQLDMO_SCRIPT_TYPE.SQLDMOScript_Drop ? "DROP PROCEDURE " + Dmo.Quote(_name) : Dmo.HelpText(_connectionString, _name);
			return Dmo.WriteScript(ScriptFilePath, text.TrimEnd() + Environment.NewLine + "GO" + Environment.NewLine);
		}
	}
}
