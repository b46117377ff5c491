using System;
using System.Collections;

namespace SqlBuddy.App.DatabaseShema
{
	/// <summary>
	/// Typed list of tables built on CollectionBase; it keeps insertion order.
	/// </summary>
	public class TableCollection : CollectionBase
	{
		public TableCollection() {}

		public virtual void Add(Table value)
		{
			this.List.Add(value);
		}

		/// <summary>
		/// Hides the base enumerator so foreach yields typed Table items without a cast.
		/// </summary>
		public virtual new Enumerator GetEnumerator()
		{
			return new Enumerator(this); 
		}

		public class Enumerator : IEnumerator
		{
			private IEnumerator wrapped;

			public Enumerator(TableCollection collection)
			{
				// The cast reaches CollectionBase's enumerator; this type's own would recurse.
				this.wrapped = ((CollectionBase)collection).GetEnumerator();
			}

			public Table Current
			{
				get { return (Table)(this.wrapped.Current); }
			}

			object IEnumerator.Current
			{
				get { return (Table)(this.wrapped.Current); }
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
