/*
 * Describes a column. Type name and width are fixed at construction, while the other public fields
 * start at placeholders such as "?" and -1 and can be set later.
 */
namespace SqlBuddy.App.DatabaseShema
{
	public class Column : SchemaObject
 {
		private int _width;
		private string _typeName;

		/// <summary>
		/// Leaves width at 0, type name null and no catalogue context.
		/// </summary>
		public Column()
		{}

		public Column(Catalogue cat, string name, bool isSystem, string typeName, int width)
			: base(cat, name, isSystem)
		{
    _width = width;
    _typeName = typeName;
   }

		public int Width
		{
			get
			{
				return _width;
			}
		}
		public string TypeName
		{
			get
			{
				return _typeName;
			}
		}


		public string DataType = "?";
		public int Length = -1;
		public bool AllowNulls = false;
		public string DefaultValue = "";
		public bool InPrimaryKey = false;
		public bool InForeignKey = false;
		public bool IsAutoIncrement = false;
		public bool IsComputed = false;
	}
}
