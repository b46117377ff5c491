/*
 * Holds one name, value and description triple for a schema object; all three are set in the
 * constructor and are read-only afterwards.
 */
namespace SqlBuddy.App.DatabaseShema
{
	public class SchemaObjectProperty
	{
		public SchemaObjectProperty(string name, string val, string description)
		{
			_name = name;
			_value = val;
			_description = description;
		}

		private string _name;
		private string _value;
		private string _description;

		public string Name
		{
			get
			{
				return _name;
			}
		}
		public string Value
		{
			get
			{
				return _value;
			}
		}
		public string Description
		{
			get
			{
				return _description;
			}
		}
	}
}
