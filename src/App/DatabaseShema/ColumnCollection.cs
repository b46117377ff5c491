/*
 * Typed wrapper around CollectionBase for Column objects. Every member casts values or passes them
 * to the base List, so CollectionBase's checks still apply, and the nested Enumerator gives
 * foreach loops a typed Current.
 */
using System;
using System.Collections;

namespace SqlBuddy.App.DatabaseShema
{
	#region Collection

	/// <summary>
	/// Typed list of columns built on CollectionBase; it keeps insertion order and allows
	/// duplicates.
	/// </summary>
	public class ColumnCollection : CollectionBase
	{
		public ColumnCollection() {}

		public ColumnCollection(Column[] items)
		{
			this.AddRange(items);
		}

		public ColumnCollection(ColumnCollection items)
		{
			this.AddRange(items);
		}

		public virtual void AddRange(Column[] items)
		{
			foreach (Column item in items)
			{
				this.List.Add(item);
			}
		}

		/// <summary>
		/// Passing this same collection throws InvalidOperationException, because each Add changes
		/// the list the loop is enumerating.
		/// </summary>
		public virtual void AddRange(ColumnCollection items)
		{
			foreach (Column item in items)
			{
				this.List.Add(item);
			}
		}

		/// <summary>
		/// Going through List runs CollectionBase's validation, which rejects null with
		/// ArgumentNullException.
		/// </summary>
		public virtual void Add(Column value)
		{
			this.List.Add(value);
		}

		/// <summary>
		/// Neither Column nor SchemaObject overrides Equals, so Contains, IndexOf and Remove match
		/// by reference.
		/// </summary>
		public virtual bool Contains(Column value)
		{
			return this.List.Contains(value);
		}

		public virtual int IndexOf(Column value)
		{
			return this.List.IndexOf(value);
		}

		public virtual void Insert(int index, Column value)
		{
			this.List.Insert(index, value);
		}

		public virtual Column this[int index]
		{
			get { return (Column)this.List[index]; }
			set { this.List[index] = 	value; }
		}

		/// <summary>
		/// Removing a column that is not in the list throws ArgumentException.
		/// </summary>
		public virtual void Remove(Column value)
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

			public Enumerator(ColumnCollection collection)
			{
				// The cast makes the call bind to CollectionBase.GetEnumerator. On the
				// ColumnCollection itself, the call would reach the new GetEnumerator, which
				// builds another Enumerator and recurses without end.
				this.wrapped = ((CollectionBase)collection).GetEnumerator();
			}

			public Column Current
			{
				get { return (Column)(this.wrapped.Current); }
			}

			object IEnumerator.Current
			{
				get { return (Column)(this.wrapped.Current); }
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

	#endregion

}
