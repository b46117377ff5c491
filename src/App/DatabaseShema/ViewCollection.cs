using System;
using System.Collections;

namespace SqlBuddy.App.DatabaseShema
{
	/// <summary>
	/// Typed list of views built on CollectionBase; it keeps insertion order.
	/// </summary>
	public class ViewCollection : CollectionBase
	{
		public ViewCollection() {}

		public virtual void Add(View value)
		{
			this.List.Add(value);
		}

		/// <summary>
		/// Hides the base enumerator so foreach yields typed View items without a cast.
		/// </summary>
		public virtual new Enumerator GetEnumerator()
		{
			return new Enumerator(this); 
		}

		public class Enumerator : IEnumerator
		{
			private IEnumerator wrapped;

			public Enumerator(ViewCollection collection)
			{
				// The cast reaches CollectionBase's enumerator; this type's own would recurse.
				this.wrapped = ((CollectionBase)collection).GetEnumerator();
			}

			public View Current
			{
				get { return (View)(this.wrapped.Current); }
			}

			object IEnumerator.Current
			{
				get { return (View)(this.wrapped.Current); }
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
