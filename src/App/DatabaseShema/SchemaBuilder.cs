/*
 * Defines the loading hooks that schema objects call to fill themselves lazily. Every Stuff
 * overload does nothing by default, so a subclass overrides only the ones it supports. NullBuilder
 * returns no schema and fills nothing, which is why a catalogue using it reports empty
 * collections.
 */
using System.Collections;

using SqlBuddy.App;


namespace SqlBuddy.App.DatabaseShema
{
	public abstract class SchemaBuilder
	{

		public abstract Schema GetSchema();

		public virtual void Stuff(Catalogue c, TableCollection tables)
		{}

		public virtual void Stuff(Catalogue c, ViewCollection views)
		{}

		public virtual void Stuff(Catalogue c, StoredProcedureCollection procedures)
		{}

		public virtual void Stuff(StoredProcedure proc, ArrayList parameters)
		{}

		public virtual void Stuff(Table table)
		{}

		public virtual void Stuff(View view)
		{}

		public virtual void Stuff(Schema schema)
		{}

		public virtual void Stuff(Catalogue c, FunctionCollection functions)
		{}

		/// <summary>
		/// Kept as a separate method because user functions share the FunctionCollection type with
		/// Stuff for the built-in functions.
		/// </summary>
		public virtual void StuffUserFunctions(Catalogue c, FunctionCollection functions)
		{}

		/// <summary>
		/// Which overload runs is chosen from the argument types at compile time.
		/// </summary>
		public virtual void Stuff(Function f, ArrayList parameters)
		{}
	}

	public class NullBuilder : SchemaBuilder
	{
		public override Schema GetSchema()
		{
			return null;
		}
	}
}
