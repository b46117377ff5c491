using System.Collections;
namespace SqlBuddy.App.DatabaseShema
{
	/// <summary>
	/// A function whose parameters are loaded from its catalogue's builder on first read.
	/// </summary>
	public class Function : SchemaObject
	{
		public Function()
		{
		}

		public FunctionParam[] Parameters
		{
			get
			{
				if (parameters == null)
				{
					parameters = new ArrayList();
					// Needs the catalogue context that the builder sets; without one there is
					// nothing to load from.
					_context._myBuilder.Stuff(this,parameters);
				}
				return (FunctionParam[])parameters.ToArray(typeof(FunctionParam));
			}
		}

		private ArrayList parameters = null;

		/// <summary>
		/// Replaces any loaded list, and after this the builder is no longer asked.
		/// </summary>
		public void SetParameters(FunctionParam[] paramArray)
		{
			parameters = new ArrayList();
			parameters.AddRange(paramArray);
		}
	}
}
