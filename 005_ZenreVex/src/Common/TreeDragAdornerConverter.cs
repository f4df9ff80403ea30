/*
 * Picks the drag adorner template for tree items: one template for a single entity, another for
 * everything else.
 */
using ZenreVex.Model;
using System.Collections.Generic;
using System.Windows;

namespace ZenreVex.Common
{
	public class TreeDragAdornerConverter : AdornerTemplateConverter
	{
		private DataTemplate _entityTemplate;
		private DataTemplate _multiSelectionTemplate;

		public DataTemplate EntityTemplate
		{
			get { return _entityTemplate; }
			set { _entityTemplate = value; }
		}

		public DataTemplate MultiSelectionTemplate
		{
			get { return _multiSelectionTemplate; }
			set { _multiSelectionTemplate = value; }
		}

		/// <summary>
		/// Returns EntityTemplate only when the drag data holds both a Filter and a
		/// List&lt;ITreeItem&gt; with at most one item. For example, a list of two items, or a drag
		/// with no Filter, gives MultiSelectionTemplate.
		/// </summary>
		public override DataTemplate Convert(DragInfo dragInfo)
		{
			if (dragInfo.GetData<Filter>() == null) return MultiSelectionTemplate;
			if (dragInfo.GetData<List<ITreeItem>>() == null) return MultiSelectionTemplate;
			if (dragInfo.GetData<List<ITreeItem>>().Count > 1) return MultiSelectionTemplate;
			return EntityTemplate;
		}
	}
}
