namespace SqlBuddy.App.DatabaseShema
{
	/// <summary>
	/// Writes the SQL script of one kind for a table or a stored procedure.
	/// </summary>
	public interface ISchemaScripter
	{
		string ScriptObject(Table table, DbScriptType type);

		string ScriptObject(StoredProcedure proc, DbScriptType type);
	}
}
