namespace SqlBuddy.App
{
	/// <summary>
	/// Base of the services ServiceManager holds, keyed by their concrete type.
	/// </summary>
	public abstract class Service
	{
	}
}
