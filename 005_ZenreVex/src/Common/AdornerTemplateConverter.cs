/*
 * Base type for choosing the DataTemplate that draws a drag adorner.
 */
using System.Windows;

namespace ZenreVex.Common
{
	public abstract class AdornerTemplateConverter
	{
		public abstract DataTemplate Convert(DragInfo dragInfo);
	}
}
