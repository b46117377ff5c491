// Stand-in for SQL-DMO's Transfer2 object (Transfer2 interface, Transfer2Class coclass): the settings that
// Database.Transfer reads. It copies tables (schema and rows), views and stored procedures; the other CopyAll
// flags and IncludeUsers/IncludeDB are kept but have nothing to act on, as the catalog procedures list no
// defaults, rules, triggers, user types, functions, logins or database files.
using System.Collections;

namespace SQLDMO
{
	public interface Transfer2
	{
		void AddObjectByName(string ObjectName, SQLDMO_OBJECT_TYPE ObjectType, object OwnerName);
		bool CopyAllDefaults { get; set; }
		bool CopyAllObjects { get; set; }
		bool CopyAllRules { get; set; }
		bool CopyAllStoredProcedures { get; set; }
		bool CopyAllTables { get; set; }
		bool CopyAllTriggers { get; set; }
		bool CopyAllUserDefinedDatatypes { get; set; }
		bool CopyAllViews { get; set; }
		bool CopyAllFunctions { get; set; }
		SQLDMO_COPYDATA_TYPE CopyData { get; set; }
		bool CopySchema { get; set; }
		string DestDatabase { get; set; }
		string DestServer { get; set; }
		bool DestUseTrustedConnection { get; set; }
		bool DropDestObjectsFirst { get; set; }
		bool IncludeUsers { get; set; }
		bool IncludeDB { get; set; }
	}

	public class Transfer2Class : Transfer2
	{
		private ArrayList _objects = new ArrayList();

		public void AddObjectByName(string ObjectName, SQLDMO_OBJECT_TYPE ObjectType, object OwnerName)
		{
			_objects.Add(new DictionaryEntry(ObjectName, ObjectType));
		}

		/// <summary>The names added with AddObjectByName for one object type.</summary>
		internal ArrayList Names(SQLDMO_OBJECT_TYPE type)
		{
			ArrayList names = new ArrayList();
			foreach (DictionaryEntry entry in _objects)
			{
				if ((SQLDMO_OBJECT_TYPE) entry.Value == type)
				{
					names.Add(entry.Key);
				}
			}
			return names;
		}

		public bool CopyAllDefaults { get; set; }
		public bool CopyAllObjects { get; set; }
		public bool CopyAllRules { get; set; }
		public bool CopyAllStoredProcedures { get; set; }
		public bool CopyAllTables { get; set; }
		public bool CopyAllTriggers { get; set; }
		public bool CopyAllUserDefinedDatatypes { get; set; }
		public bool CopyAllViews { get; set; }
		public bool CopyAllFunctions { get; set; }
		public SQLDMO_COPYDATA_TYPE CopyData { get; set; }
		public bool CopySchema { get; set; } = true;
		public string DestDatabase { get; set; } = "";
		public string DestServer { get; set; } = "";
		public bool DestUseTrustedConnection { get; set; }
		public bool DropDestObjectsFirst { get; set; }
		public bool IncludeUsers { get; set; }
		public bool IncludeDB { get; set; }
	}
}
