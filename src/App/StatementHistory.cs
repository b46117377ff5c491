using System.Collections;

namespace SqlBuddy.App
{
	/// <summary>
	/// A session's statements in order, with a cursor on the current one (Offset, from 0).
	/// </summary>
	public class StatementHistory
	{
		private ArrayList _items = new ArrayList();
		private int _offset = -1;

		public void Add(Statement s)
		{
			_items.Add(s);
		}

		public int Count
		{
			get { return _items.Count; }
		}

		/// <summary>
		/// Null while the history is empty.
		/// </summary>
		public Statement Current
		{
			get { return _offset >= 0 && _offset < _items.Count ? (Statement)_items[_offset] : null; }
		}

		public int Offset
		{
			get { return _offset; }
		}

		/// <summary>
		/// Null for the first statement, or one not in the history.
		/// </summary>
		public Statement GetItemBefore(Statement s)
		{
			int i = _items.IndexOf(s);
			return i > 0 ? (Statement)_items[i - 1] : null;
		}

		public Statement LastItem
		{
			get { return _items.Count > 0 ? (Statement)_items[_items.Count - 1] : null; }
		}

		public bool HasNext
		{
			get { return _offset < _items.Count - 1; }
		}

		public bool HasPrevious
		{
			get { return _offset > 0; }
		}

		public void MoveLast()
		{
			_offset = _items.Count - 1;
		}

		public void MoveNext()
		{
			Assert.Precondition(HasNext, "There is no next statement");
			_offset++;
		}

		public void MovePrevious()
		{
			Assert.Precondition(HasPrevious, "There is no previous statement");
			_offset--;
		}

		/// <summary>
		/// The statement after it becomes current, or the one before when it was the last.
		/// </summary>
		public void RemoveCurrent()
		{
			_items.RemoveAt(_offset);
			if (_offset >= _items.Count)
			{
				_offset = _items.Count - 1;
			}
		}
	}
}
