using System.Collections;
namespace SqlBuddy.App.DatabaseShema
{
	/// <summary>
	/// A stored procedure whose parameters are loaded from its catalogue's builder on first read.
	/// </summary>
	public class StoredProcedure : SchemaObject
	{
		public StoredProcedure()
		{
		}

		public StoredProcedure(Catalogue catalogue, string name, bool isSystem)
			: base(catalogue, name, isSystem)
		{
		}

		public ProcParam[] Parameters
		{
			get
			{
				if (parameters == null)
				{
					parameters = new ArrayList();
					_context._myBuilder.Stuff(this, parameters);
				}
				return (ProcParam[])parameters.ToArray(typeof(ProcParam));
			}
		}

		private ArrayList parameters = null;
	}
}
