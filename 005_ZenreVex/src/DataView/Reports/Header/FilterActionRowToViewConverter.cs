/*
 * Turns a filter action row's list of action labels into a WPF Grid so that the row can be shown
 * through a binding, with one column per label and a thin vertical separator after every label but
 * the last.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Globalization;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView.Reports.Header
{
	public class FilterActionRowToViewConverter : MarkupConverter
	{
		static Brush SeparatorBrush = "#80000000".ToBrush();

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			List<string> actions = ((IFilterActionRowViewModel)value).Actions;
			Grid grid = new Grid();

			for (int i = 0; i < actions.Count; i++)
			{
				var action = actions[i];
				// Every column joins the same shared size group, so in WPF the columns at equal
				// positions take one common width across the rows inside a shared-size scope.
				grid.ColumnDefinitions.Add(new ColumnDefinition()
				{
					SharedSizeGroup = "FilterActionRows"
				});

				// The last action gets no trailing separator, and an empty list yields an empty
				// grid.
				if (i == actions.Count - 1)
				{
					grid.AddChild(new TextBlock() { Text = action }.AlignToCenter(), i);
				}
				else
				{
					grid.AddChild(new StackPanel()
						.WithChildren
						(
							new TextBlock() { Text = action }.AlignToCenter(),
							new Separator()
							{
								Background = SeparatorBrush,
								Width = 1,
								Height = 20
							}
							.WithMargin(4, 0, 4, 0)
							.AlignToCenter()
						), i);
				}

			}

			return grid;
		}
	}
}
