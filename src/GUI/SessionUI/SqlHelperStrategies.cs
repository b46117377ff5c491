/*
 * Declares two classes that hold no state and have only empty constructors.
 */
using SqlBuddy.App.DatabaseShema;

namespace SqlBuddy.GUI.SessionUI
{
	public class AutoCompletionStrategy
	{
		public AutoCompletionStrategy()
		{
		}
	}

	public class ManualCompletionStrategy{
		public ManualCompletionStrategy(){
		}
	}
}
