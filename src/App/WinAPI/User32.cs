using System;
using System.Runtime.InteropServices;

namespace SqlBuddy.App.WinAPI
{
	/// <summary>
	/// The user32 calls the program makes (Mono answers them itself).
	/// </summary>
	public class User32
	{
		public enum Messages
		{
			WM_SETREDRAW = 0x000B
		}

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, string lParam);
	}
}
