/*
 * Adds an IsVertical extension to PopupTabsPlacement that returns true only for LeftTop and false
 * for every other placement.
 */
namespace ZenreVex.Model
{
	#region Using Directives

using System.Runtime.CompilerServices;

#endregion

	public static class PopupTabsPlacementExtensions
	{
		#region Public Methods and Operators

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsVertical(this PopupTabsPlacement placement)
		{
			return placement == PopupTabsPlacement.LeftTop;
		}

		#endregion
	}
}
