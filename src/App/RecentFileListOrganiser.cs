/*
 * Keeps a most-recent-first list of at most ten file names, read from and written back to one
 * pipe-delimited string.
 */
using System;
using System.Collections;

namespace SqlBuddy.App
{
	public class RecentFileListOrganiser
	{
		ArrayList _fileList = new ArrayList();

		public RecentFileListOrganiser(string pipeDelimetedFileList)
		{
			buildRecentArrayFromFiles(pipeDelimetedFileList);
		}

		/// <summary>
		/// Example: starting from "a|b|c", AddToList("c") gives "c|a|b". An eleventh name pushes
		/// the oldest one out.
		/// </summary>
		public void AddToList(string fileName)
		{
			removeAnyDuplicates(fileName);
			_fileList.Insert(0, fileName);
			trimToLimit();
		}

		private void buildRecentArrayFromFiles(string files)
		{
			string[] names = files.Split('|');
			foreach (string name in names)
			{
				// Empty segments are skipped, so an empty string gives an empty list.
				if (name != "")
				{
					_fileList.Add(name);
				}
			}
		}
		
		private void removeAnyDuplicates(string fileName)
		{
			if (_fileList.Contains(fileName))
			{
				_fileList.Remove(fileName);
			}
		}
		
		private void trimToLimit()
		{
			if (_fileList.Count > 10)
			{
				_fileList.RemoveRange(10, _fileList.Count - 10);
			}
		}

		public ArrayList FileList
		{
			get
			{
				return _fileList;
			}
		}

		public string AsPipeDelimitedString
		{
			get
			{
				string contents = "";

				foreach (String s in _fileList)
				{
					contents += s;
					
					// Puts a "|" between entries but none after the last.
					if (s != ((string)_fileList[_fileList.Count - 1]))
					{
						contents += "|";
					}
				}

				return contents;
			}
		}
	}
}
