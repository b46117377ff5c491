// Stand-in for SourceSafe's COM library (VSSDatabase interface, VSSDatabaseClass coclass, VSSItem): a
// SourceSafe database is the folder holding the ini file that Open names. Beside the ini, users.txt lists the
// users, one name a line (the password is not checked). Item $/a/b.txt is the file a/b.txt below that folder;
// a checked-out item has a file b.txt.checkout beside it holding the user's name and the local path.
// Windows paths given as local paths (c:\temp\) map below the folder named by the environment variable
// SQLBUDDY_DRIVES (default ~/.sqlbuddy-drives): c:\temp\ is <that folder>/c/temp/.
using System;
using System.IO;

namespace SourceSafeTypeLib
{
	public interface VSSDatabase
	{
		void Open(string SrcSafeIni, string Username, string Password);
		VSSItem get_VSSItem(string Spec, bool Deleted);
	}

	public class VSSDatabaseClass : VSSDatabase
	{
		private string _folder;
		private string _user;

		/// <summary>Opens the database of the ini file's folder for a user listed in its users.txt.</summary>
		public void Open(string SrcSafeIni, string Username, string Password)
		{
			string ini = DrivePaths.MapPath(SrcSafeIni ?? "");
			if (!File.Exists(ini))
			{
				throw new FileNotFoundException("File \"" + SrcSafeIni + "\" not found", ini);
			}
			_folder = Path.GetDirectoryName(Path.GetFullPath(ini));
			string users = Path.Combine(_folder, "users.txt");
			if (!File.Exists(users) || Array.FindIndex(File.ReadAllLines(users), u => string.Equals(u.Trim(), Username, StringComparison.OrdinalIgnoreCase)) < 0)
			{
				throw new UnauthorizedAccessException("User \"" + Username + "\" not found");
			}
			_user = Username;
		}

		public VSSItem get_VSSItem(string Spec, bool Deleted)
		{
			if (_folder == null)
			{
				throw new InvalidOperationException("The SourceSafe database has not been opened");
			}
			if (Spec == null || !Spec.StartsWith("$/"))
			{
				throw new ArgumentException("Invalid SourceSafe syntax: \"" + Spec + "\"");
			}
			string file = Path.Combine(_folder, Spec.Substring(2).Replace('/', Path.DirectorySeparatorChar));
			if (!File.Exists(file))
			{
				throw new FileNotFoundException("File or project not found: " + Spec, file);
			}
			return new VSSItem(Spec, file, _user);
		}
	}
}
