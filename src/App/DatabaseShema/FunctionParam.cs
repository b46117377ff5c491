/*
 * Holds one function parameter's descriptive fields; unset strings stay "?" or null, and IsOutput
 * starts false.
 */
namespace SqlBuddy.App.DatabaseShema
{
	public class FunctionParam : SchemaObject
	{
		public FunctionParam()
		{
		}

		public string DataType;
		public string Direction;
		public string Name2 = "?";
		public string Length = "?";
		public string ID;
		public bool IsOutput = false;
	}
}
