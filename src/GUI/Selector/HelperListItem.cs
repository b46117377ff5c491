namespace SqlBuddy.GUI.Selector
{
	/// <summary>
	/// One entry of a helper list: the name shown and inserted, a tooltip annotation and an image
	/// index (-1 = none given). Every caller passes the name again as the value, so it is not kept.
	/// </summary>
	public class HelperListItem
	{
		public readonly string Name;
		public readonly string Annotation;
		public readonly int ImageIndex;

		public HelperListItem(string name, string value, string annotation, int imageIndex)
		{
			Name = name;
			Annotation = annotation;
			ImageIndex = imageIndex;
		}

		public HelperListItem(string name, string value, string annotation) : this(name, value, annotation, -1)
		{
		}
	}
}
