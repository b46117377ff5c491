/*
 * Represents one database catalogue whose tables, views, stored procedures, built-in functions and
 * user functions load lazily. Each property creates its collection on first read, asks _myBuilder
 * to fill it, and returns that same instance afterwards. The default NullBuilder fills nothing, so
 * the collections stay empty until another builder is assigned.
 */
using System;

using SqlBuddy.App.DatabaseShema;

namespace SqlBuddy.App.DatabaseShema
{
	public class Catalogue : SchemaObject
	{
		#region Properties

		public TableCollection Tables
		{
			get
			{
				if (_myTables == null)
				{
					// The field is set before the builder runs, so a read made while the builder
					// is still filling returns this same collection rather than starting another
					// load.
					_myTables = new TableCollection();
					_myBuilder.Stuff(this, _myTables);
				}
				return _myTables;
			}
		}

		public ViewCollection Views
		{
			get
			{
				if (_myViews == null)
				{
					_myViews = new ViewCollection();
					_myBuilder.Stuff(this, _myViews);
				}
				return _myViews;
			}
		}


		public StoredProcedureCollection StoredProcedures
		{
			get
			{
				if (_myProcs == null)
				{
					_myProcs = new StoredProcedureCollection();
					_myBuilder.Stuff(this, _myProcs);
				}
				return _myProcs;
			}
		}

		public FunctionCollection Functions
		{
			get
			{
				if (_myFunctions == null)
				{
					_myFunctions= new FunctionCollection();
					_myBuilder.Stuff(this, _myFunctions);
				}
				return _myFunctions;
			}
		}

		public FunctionCollection UserFunctions
		{
			get
			{
				if (_myUserFunctions == null)
				{
					_myUserFunctions = new FunctionCollection();
					_myBuilder.StuffUserFunctions(this, _myUserFunctions);
				}
				return _myUserFunctions;
			}
		}

		#endregion

		#region privates
		private TableCollection _myTables = null;
		private ViewCollection _myViews = null;
		private StoredProcedureCollection _myProcs = null;
		private FunctionCollection _myFunctions = null;
		private FunctionCollection _myUserFunctions = null;
		internal SchemaBuilder _myBuilder = new NullBuilder();
		#endregion

		/// <summary>
		/// This field hides SchemaObject.Owner, so code that reaches a catalogue through a
		/// SchemaObject reference reads the base field instead.
		/// </summary>
		public string Owner = "?";
		public string Version = "?";
		public int Size = -1;
		public string FilePath = "?";
		public bool CanAccess = true;
	}

}
