// Stand-in for SourceSafe's VSSItem (a file item; see VSSDatabase.cs for the database's layout): Checkout copies
// the file into the local folder and marks it checked out, Checkin copies the local file back and clears the
// mark, Get copies the latest into the local folder. Comment and flags are not used.
using System;
using System.IO;

namespace SourceSafeTypeLib
{
	public class VSSItem
	{
		private string _spec;
		private string _file;
		private string _user;

		internal VSSItem(string spec, string file, string user)
		{
			_spec = spec;
			_file = file;
			_user = user;
		}

		private string Mark
		{
			get { return _file + ".checkout"; }
		}

		public void Checkout(string Comment, string Local, int iFlags)
		{
			if (File.Exists(Mark))
			{
				throw new InvalidOperationException("File " + _spec + " is checked out by " + File.ReadAllLines(Mark)[0]);
			}
			string local = CopyToLocal(Local);
			File.WriteAllLines(Mark, new string[] { _user, local });
		}

		public void Checkin(string Comment, string Local, int iFlags)
		{
			if (!File.Exists(Mark) || !string.Equals(File.ReadAllLines(Mark)[0], _user, StringComparison.OrdinalIgnoreCase))
			{
				throw new InvalidOperationException("File " + _spec + " is not checked out by " + _user);
			}
			File.Copy(LocalFile(Local), _file, true);
			File.Delete(Mark);
		}

		/// <summary>Copies the latest version into Local, which is set to the file written.</summary>
		public void Get(ref string Local, int iFlags)
		{
			Local = CopyToLocal(Local);
		}

		private string CopyToLocal(string local)
		{
			string target = LocalFile(local);
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(_file, target, true);
			return target;
		}

		/// <summary>The local file: Local itself, or the item's name inside it when Local is a folder.</summary>
		private string LocalFile(string local)
		{
			string path = DrivePaths.MapPath(local ?? "");
			if (path == "" || path.EndsWith("/") || path.EndsWith("\\") || Directory.Exists(path))
			{
				return Path.Combine(path, Path.GetFileName(_file));
			}
			return path;
		}
	}
}
