/*
 * Root of the schema tree. Catalogues is filled on first read by Builder.Stuff(this), so Builder
 * must be set first or that call throws. FindCatalogue returns the first catalogue whose name
 * matches exactly, or null.
 */
using System.Collections;


namespace SqlBuddy.App.DatabaseShema
{
	public class Schema : SchemaObject
	{
		internal IList _catalogues = null;

		public IList Catalogues
		{
			get
			{
				if (_catalogues == null)
				{
					_catalogues = new ArrayList();
					Builder.Stuff(this);
				}
				return _catalogues;
			}
		}
		
		public Catalogue FindCatalogue(string name)
		{
			foreach(Catalogue c in Catalogues)
			{
				if (c.Name == name)
				{
					return c;
				}
			}
			return null;
		}
	}
}
