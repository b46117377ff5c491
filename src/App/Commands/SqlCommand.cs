namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Base of the commands that only build SQL text (e.g. CreateDatabase.GetSql); the caller runs it.
	/// </summary>
	public abstract class SqlCommand
	{
	}
}
