namespace SqlBuddy.App.DatabaseShema
{
	/// <summary>
	/// A view; a Table so the table menus and reports take it, filled through the builder's view overload.
	/// </summary>
	public class View : Table
	{
		public View()
		{
		}

		public View(Catalogue catalogue, string name, bool isSystem)
			: base(catalogue, name, isSystem)
		{
		}

		/// <summary>
		/// The same call as Table's, but bound to the builder's View overload.
		/// </summary>
		protected override void FillColumns()
		{
			_context._myBuilder.Stuff(this);
		}
	}
}
