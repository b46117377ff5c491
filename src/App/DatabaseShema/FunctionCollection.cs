/*
 * Typed list of Function objects over CollectionBase. It keeps insertion order, allows duplicates,
 * and exposes a nested Enumerator so that foreach over a FunctionCollection variable yields
 * Function values without casts.
 */
using System;
using System.Collections;

namespace SqlBuddy.App.DatabaseShema
{
	public class FunctionCollection : CollectionBase
	{
		public FunctionCollection() {}

		public FunctionCollection(Function[] items)
		{
			this.AddRange(items);
		}

		public FunctionCollection(FunctionCollection items)
		{
			this.AddRange(items);
		}

		/// <summary>
		/// A null array throws from the foreach, and each element passes CollectionBase's null
		/// check, so a null element throws ArgumentNullException.
		/// </summary>
		public virtual void AddRange(Function[] items)
		{
			foreach (Function item in items)
			{
				this.List.Add(item);
			}
		}

		/// <summary>
		/// Adding a collection to itself throws InvalidOperationException, because the list grows
		/// during its own enumeration.
		/// </summary>
		public virtual void AddRange(FunctionCollection items)
		{
			foreach (Function item in items)
			{
				this.List.Add(item);
			}
		}

		public virtual void Add(Function value)
		{
			this.List.Add(value);
		}

		/// <summary>
		/// Function and SchemaObject do not override Equals, so lookups compare references, not
		/// names.
		/// </summary>
		public virtual bool Contains(Function value)
		{
			return this.List.Contains(value);
		}

		public virtual int IndexOf(Function value)
		{
			return this.List.IndexOf(value);
		}

		public virtual void Insert(int index, Function value)
		{
			this.List.Insert(index, value);
		}

		public virtual Function this[int index]
		{
			get { return (Function)this.List[index]; }
			set { this.List[index] = 	value; }
		}

		/// <summary>
		/// A value that is not in the list makes CollectionBase throw ArgumentException.
		/// </summary>
		public virtual void Remove(Function value)
		{
			this.List.Remove(value);
		}

		public virtual new Enumerator GetEnumerator()
		{
			return new Enumerator(this); 
		}

		// Declare the enumerator class:
		public class Enumerator : IEnumerator
		{
			private IEnumerator wrapped;

			public Enumerator(FunctionCollection collection)
			{
				// Without the cast, the call would bind to the new GetEnumerator and recurse
				// endlessly through new Enumerator instances.
				this.wrapped = ((CollectionBase)collection).GetEnumerator();
			}

			public Function Current
			{
				get { return (Function)(this.wrapped.Current); }
			}

			object IEnumerator.Current
			{
				get { return (Function)(this.wrapped.Current); }
			}

			public bool MoveNext()
			{
				return this.wrapped.MoveNext();
			}

			public void Reset()
			{
				this.wrapped.Reset();
			}
		}
	}

}
