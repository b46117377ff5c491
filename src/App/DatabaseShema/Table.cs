namespace SqlBuddy.App.DatabaseShema
{
	/// <summary>
	/// A table whose columns are loaded from its catalogue's builder on first read.
	/// </summary>
	public class Table : SchemaObject
	{
		private ColumnCollection _columns = null;

		public Table()
		{
		}

		public Table(Catalogue catalogue, string name, bool isSystem)
			: base(catalogue, name, isSystem)
		{
		}

		public ColumnCollection Columns
		{
			get
			{
				if (_columns == null)
				{
					// Set before the builder runs, so the builder adds to it through Columns.
					_columns = new ColumnCollection();
					FillColumns();
				}
				return _columns;
			}
		}

		protected virtual void FillColumns()
		{
			_context._myBuilder.Stuff(this);
		}
	}
}
