/*
 * Base for every schema item. It holds the name, system flag, owning catalogue, builder and a few
 * descriptive fields, plus an ordered list of name, value and description properties.
 */
using System.Collections;

namespace SqlBuddy.App.DatabaseShema
{
	public abstract class SchemaObject
	{
		internal bool _isSystem;
		internal string _name;
		internal Catalogue _context;
		public SchemaBuilder Builder;
		public int Id; 
		public string DateCreated = "?";
		public string Owner = "?";
		
		public SchemaObject()
		{}


		public SchemaObject(Catalogue catalogue, string name, bool isSystem)
		{
			_context = catalogue;
			_name = name;
			_isSystem = isSystem;
		}

		public bool IsSystem
		{
			get
			{
				return _isSystem;
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		private ArrayList _properties = new ArrayList();


		public SchemaObjectProperty AddProperty(string name, string val, string description)
		{
			SchemaObjectProperty pty = new SchemaObjectProperty(name, val, description);
			_properties.Add(pty);
			return pty;
		}

		/// <summary>
		/// Works like the three-argument form but with an empty description; a repeated name is
		/// kept as a separate entry.
		/// </summary>
		public SchemaObjectProperty AddProperty(string name, string val)
		{
			SchemaObjectProperty pty = new SchemaObjectProperty(name, val, "");
			_properties.Add(pty);
			return pty;			
		}

		/// <summary>
		/// Returns a new array on each read, so changing that array leaves the stored properties
		/// unchanged.
		/// </summary>
		public SchemaObjectProperty[] Properties
		{
			get
			{
				return (SchemaObjectProperty[])_properties.ToArray(typeof(SchemaObjectProperty));
			}
		}
	}
}
