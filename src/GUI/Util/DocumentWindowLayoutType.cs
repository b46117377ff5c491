namespace SqlBuddy.GUI.Util
{
	/// <summary>
	/// Session windows as tabs of one tab control, or as MDI child windows.
	/// </summary>
	public enum DocumentWindowLayoutType
	{
		Tabbed,
		Mdi
	}
}
