using System;
using System.Collections.Specialized;
using SqlBuddy.App.DatabaseShema;

namespace SqlBuddy.App
{
	/// <summary>
	/// A table, view or stored procedure of the current database named in the SQL, with the names of
	/// its columns or parameters.
	/// </summary>
	public class DatabaseObject
	{
		private string _name;
		private string _childTypeName = "";
		private NameCollection _children = new NameCollection();

		/// <summary>
		/// Finds the object whatever its case, brackets or owner/database prefix ("[dbo].[Orders]" finds
		/// Orders). An unknown name gives an object with no children.
		/// </summary>
		public static DatabaseObject Parse(string name, DataDictionary dictionary)
		{
			string[] parts = name.Split('.');
			DatabaseObject obj = new DatabaseObject();
			obj._name = parts[parts.Length - 1].Trim().Trim('[', ']');
			Catalogue c = dictionary.Catalogue;
			if (c == null)
			{
				return obj;
			}
			foreach (Table t in c.Tables)
			{
				if (obj.Matches(t))
				{
					return obj.WithColumns(t);
				}
			}
			foreach (View v in c.Views)
			{
				if (obj.Matches(v))
				{
					return obj.WithColumns(v);
				}
			}
			foreach (StoredProcedure sp in c.StoredProcedures)
			{
				if (obj.Matches(sp))
				{
					obj._name = sp.Name;
					obj._childTypeName = "Parameters";
					foreach (ProcParam p in sp.Parameters)
					{
						obj._children.Add(p.Name);
					}
					return obj;
				}
			}
			return obj;
		}

		private bool Matches(SchemaObject o)
		{
			return string.Compare(o.Name, _name, true) == 0;
		}

		private DatabaseObject WithColumns(Table table)
		{
			_name = table.Name;
			_childTypeName = "Columns";
			foreach (Column col in table.Columns)
			{
				_children.Add(col.Name);
			}
			return this;
		}

		public string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// "Columns", "Parameters", or "" when nothing was found.
		/// </summary>
		public string ChildTypeName
		{
			get { return _childTypeName; }
		}

		public NameCollection Children
		{
			get { return _children; }
		}
	}

	/// <summary>
	/// A list of names that also copies itself into a typed array, as ArrayList.ToArray does.
	/// </summary>
	public class NameCollection : StringCollection
	{
		public Array ToArray(Type type)
		{
			Array a = Array.CreateInstance(type, Count);
			((System.Collections.ICollection)this).CopyTo(a, 0);
			return a;
		}
	}
}
