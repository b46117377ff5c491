// Part of the SQLDMO and SourceSafe stand-ins (compiled into both): the Windows drive paths SqlBuddy hard-codes
// (c:\temp\, c:\<name>.sql) map below the folder named by the environment variable SQLBUDDY_DRIVES
// (default ~/.sqlbuddy-drives), e.g. c:\temp\ is <that folder>/c/temp/.
using System;
using System.IO;

internal static class DrivePaths
{
	/// <summary>Maps a drive path (c:\dir\f) below SQLBUDDY_DRIVES; other paths are kept.</summary>
	public static string MapPath(string path)
	{
		if (path.Length < 2 || path[1] != ':' || !char.IsLetter(path[0]))
		{
			return path;
		}
		string root = Environment.GetEnvironmentVariable("SQLBUDDY_DRIVES");
		if (string.IsNullOrEmpty(root))
		{
			root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".sqlbuddy-drives");
		}
		return Path.Combine(root, char.ToLowerInvariant(path[0]).ToString(), path.Substring(2).TrimStart('\\', '/').Replace('\\', Path.DirectorySeparatorChar));
	}
}
