using System;
using System.Collections;

namespace SqlBuddy.App.DatabaseShema
{
	/// <summary>
	/// Typed list of stored procedures built on CollectionBase; it keeps insertion order and allows
	/// duplicates.
	/// </summary>
	public class StoredProcedureCollection : CollectionBase
	{
		public StoredProcedureCollection() {}

		public StoredProcedureCollection(StoredProcedure[] items)
		{
			this.AddRange(items);
		}

		/// <summary>
		/// Copies references only; the StoredProcedure objects are shared with the source
		/// collection.
		/// </summary>
		public StoredProcedureCollection(StoredProcedureCollection items)
		{
			this.AddRange(items);
		}

		public virtual void AddRange(StoredProcedure[] items)
		{
			foreach (StoredProcedure item in items)
			{
				this.List.Add(item);
			}
		}

		public virtual void AddRange(StoredProcedureCollection items)
		{
			foreach (StoredProcedure item in items)
			{
				this.List.Add(item);
			}
		}

		public virtual void Add(StoredProcedure value)
		{
			this.List.Add(value);
		}

		public virtual bool Contains(StoredProcedure value)
		{
			return this.List.Contains(value);
		}

		public virtual int IndexOf(StoredProcedure value)
		{
			return this.List.IndexOf(value);
		}

		public virtual void Insert(int index, StoredProcedure value)
		{
			this.List.Insert(index, value);
		}

		public virtual StoredProcedure this[int index]
		{
			get { return (StoredProcedure)this.List[index]; }
			set { this.List[index] = 	value; }
		}

		public virtual void Remove(StoredProcedure value)
		{
			this.List.Remove(value);
		}

		/// <summary>
		/// Hides the base enumerator so foreach yields typed StoredProcedure items without a cast.
		/// </summary>
		public virtual new Enumerator GetEnumerator()
		{
			return new Enumerator(this); 
		}

		// Declare the enumerator class:
		public class Enumerator : IEnumerator
		{
			private IEnumerator wrapped;

			public Enumerator(StoredProcedureCollection collection)
			{
				// The cast reaches CollectionBase's enumerator, since calling this type's own
				// GetEnumerator would recurse.
				this.wrapped = ((CollectionBase)collection).GetEnumerator();
			}

			public StoredProcedure Current
			{
				get { return (StoredProcedure)(this.wrapped.Current); }
			}

			object IEnumerator.Current
			{
				get { return (StoredProcedure)(this.wrapped.Current); }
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
