// Stand-in for Crownwood.Magic.Common (DotNetMagic): only the visual style enum SqlBuddy passes to the
// docking manager. This stand-in draws every style the same, with plain Windows Forms controls.
namespace Crownwood.Magic.Common
{
	/// <summary>
	/// Drawing style asked of the docking manager.
	/// </summary>
	public enum VisualStyle
	{
		IDE,
		Plain
	}
}
