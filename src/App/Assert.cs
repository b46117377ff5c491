using System;

namespace SqlBuddy.App
{
	/// <summary>
	/// Checks a caller's assumption and throws an ApplicationException with the message when it is false.
	/// </summary>
	public class Assert
	{
		public static void Precondition(bool condition, string message)
		{
			if (!condition)
			{
				throw new ApplicationException(message);
			}
		}
	}
}
