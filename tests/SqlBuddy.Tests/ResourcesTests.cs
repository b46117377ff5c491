/*
 * Checks icon loading and the help command. Icons are told apart by the colour of one pixel. The
 * help launch is observed through a shell script that stands in for the viewer named by
 * MONO_HELP_VIEWER.
 */
using System.Diagnostics;
using System.Drawing;
using System.Threading;

namespace SqlBuddy.Tests
{
	public class ResourcesTests
	{
		[Fact]
		public void FileServicesLoadsIconsFromTheIconsFolderAndFallsBackToBrokenIcon()
		{
			FileServices files = new FileServices();
			// Comparing the pixel at (8,8) distinguishes images without comparing whole bitmaps;
			// an unknown name must yield the same image as brokenicon.
			Color db = ((Bitmap)files.AllIcons.Images[files.IndexOf("db")]).GetPixel(8, 8);
			Color missing = ((Bitmap)files.AllIcons.Images[files.IndexOf("no-such-icon")]).GetPixel(8, 8);
			Color broken = ((Bitmap)files.AllIcons.Images[files.IndexOf("brokenicon")]).GetPixel(8, 8);

			Assert.NotEqual(broken.ToArgb(), db.ToArgb());
			Assert.Equal(broken.ToArgb(), missing.ToArgb());
		}

		[Fact]
		public void ShowHelpFileOpensTheChmShippedBesideTheProgram()
		{
			// Mono's Help.ShowHelp starts MONO_HELP_VIEWER with the file; this viewer records what it was given.
			string log = Path.Combine(Path.GetTempPath(), "sbhelp" + Guid.NewGuid().ToString("N"));
			// The script writes its first argument to a .tmp file and then renames it, so the
			// polling loop never reads a half-written log.
			File.WriteAllText(log + ".sh", "#!/bin/sh\necho \"$1\" > " + log + ".tmp && mv " + log + ".tmp " + log + "\n");
			// Waiting for chmod ensures the script is executable before the help command starts
			// it.
			Process.Start("chmod", "+x " + log + ".sh").WaitForExit();
			string oldViewer = Environment.GetEnvironmentVariable("MONO_HELP_VIEWER");
			Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", log + ".sh");
			try
			{
				new ShowHelpFile().Run();
				// The viewer runs in its own process, so the log is polled every 100 ms for up to
				// 100 tries, about ten seconds.
				for (int i = 0; i < 100 && !File.Exists(log); i++)
					Thread.Sleep(100);
			}
			finally
			{
				// The previous value, which may be null, is restored even if the command throws.
				Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", oldViewer);
			}

			// The viewer may receive a relative path, so it is resolved against the program's base
			// folder before the file's name and existence are checked.
			string opened = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, File.ReadAllText(log).Trim());
			Assert.Equal("SqlBuddy.chm", Path.GetFileName(opened));
			Assert.True(File.Exists(opened));
			File.Delete(log);
			File.Delete(log + ".sh");
		}
	}
}
