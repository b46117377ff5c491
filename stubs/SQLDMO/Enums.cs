// Stand-in for SQL-DMO (SQL Server's COM management library): the enumerations its callers use.
namespace SQLDMO
{
	public enum SQLDMO_SCRIPT_TYPE
	{
		SQLDMOScript_Default = 4,
		SQLDMOScript_Drop = 1
	}

	public enum SQLDMO_SCRIPT2_TYPE
	{
		SQLDMOScript2_Default = 0
	}

	public enum SQLDMO_COPYDATA_TYPE
	{
		SQLDMOCopyData_False = 0,
		SQLDMOCopyData_Replace = 1,
		SQLDMOCopyData_Append = 2
	}

	public enum SQLDMO_OBJECT_TYPE
	{
		SQLDMOObj_StoredProcedure = 16,
		SQLDMOObj_UserTable = 8
	}
}
