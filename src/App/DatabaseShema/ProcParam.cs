namespace SqlBuddy.App.DatabaseShema
{
	/// <summary>
	/// A parameter of a stored procedure, filled by the schema builder.
	/// </summary>
	public class ProcParam : SchemaObject
	{
		public ProcParam()
		{
		}

		public string DataType = "?";
		public int Length = -1;
		public bool IsOutput = false;
	}
}
