namespace SqlBuddy.App.DatabaseShema
{
	/// <summary>
	/// The kinds of script ISchemaScripter writes for a table or procedure.
	/// </summary>
	public enum DbScriptType
	{
		Create,
		Drop,
		Alter
	}
}
