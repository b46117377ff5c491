/*
 * Loads icons by key from the "icons" folder beside the executable and caches them in one
 * ImageList, so each key's file is read once.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace SqlBuddy.App
{
	public class FileServices : Service
	{
		private Hashtable _iconIndexes;
		private ImageList _iconList;

		public FileServices()
		{
			_iconIndexes = new Hashtable();
			_iconList = new ImageList();
		}

		public Image GetIcon(string key)
		{
			if (_iconIndexes[key] == null)
			{
				string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "icons", key + ".ico");

				Image icon = null;

				if (File.Exists(fileName))
				{
					icon = Image.FromFile(fileName);
				}
				else
				{
					// A missing file falls back to brokenicon.ico, which is still cached under the
					// requested key.
					icon = Image.FromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "icons", "brokenicon.ico"));
				}

				// The stored index equals the image's position because both collections grow
				// together: the first key gets 0, the next 1.
				_iconIndexes.Add (key, _iconIndexes.Count);
				_iconList.Images.Add(icon);
			}

			return _iconList.Images[IndexOf(key)];
		}

		public ImageList AllIcons
		{
			get
			{
				return _iconList;
			}
		}

		public int IndexOf(string key)
		{
			if (_iconIndexes[key] != null)
			{
				return (int)_iconIndexes[key];
			}
			else
			{
				// Loads and registers the key, so the recursive call finds it and returns.
				GetIcon(key);
				return IndexOf(key);
			}
		}


	}
}
