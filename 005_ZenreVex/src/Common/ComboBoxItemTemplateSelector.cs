/*
 * Picks one of two data templates for a combo box entry: SelectedItemTemplate when the entry is
 * the enclosing ComboBox's current SelectedItem, otherwise ItemTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.Common
{
	public class ComboBoxItemTemplateSelector : DataTemplateSelector
	{
		private DataTemplate selectedItemTemplate;
		private DataTemplate itemTemplate;

		public DataTemplate SelectedItemTemplate
		{
			get
			{
				return selectedItemTemplate;
			}
			set
			{
				selectedItemTemplate = value;
			}
		}

		public DataTemplate ItemTemplate
		{
			get
			{
				return itemTemplate;
			}
			set
			{
				itemTemplate = value;
			}
		}

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			var parent = container.FindParent<ComboBox>();
			// Both sides are typed object, so this is a reference comparison; if no ComboBox is
			// found, ItemTemplate is used.
			if (parent != null && parent.SelectedItem == item)
			{
				return SelectedItemTemplate;
			}

			return ItemTemplate;
		}
	}
}
