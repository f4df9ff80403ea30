/*
 * A WPF table cell that mirrors a StatsTableCellViewModel into child elements it builds in code: a
 * content presenter, an optional background and border element, selection and focus overlays, and
 * a small corner marker. OnInitialized sets up sizing, drag-and-drop flags, the subscriptions and
 * the first children. After that, OnViewModelPropertyChanged routes each changed property name to
 * an update method that adds, removes or adjusts children. Selection and focus overlays come from
 * one factory and are tracked by two flags. Focus hides the selection overlay, and hiding focus
 * brings it back if the cell is still selected.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ZenreVex.PopupHudEditor
{
	public class StatsTableCellViewManual : SimpleGrid
	{
		/// <summary>
		/// Filled from DataContext on the first GetViewModel call; once set, it is reused for every
		/// later call.
		/// </summary>
		private StatsTableCellViewModel viewModel;

		private Border selectionBorder;

		private Border focusBorder;

		private Rectangle displayOptionsMarker;

		private ContentPresenter contentPresenter;

		public Border RootBorder;

		/// <summary>
		/// These two flags record whether the matching overlay is currently among the children, so
		/// show and hide calls do nothing when repeated.
		/// </summary>
		private bool isSelectionShown;

		private bool isFocusShown;

		/// <summary>
		/// One converter instance is shared by every cell. It turns the border brush value into a
		/// Brush for the root border binding.
		/// </summary>
		private static StringOrNullToBrushConverter brushConverter;

		[MethodImpl(MethodImplOptions.NoInlining)]
		private StatsTableCellViewModel GetViewModel()
		{
			if (this.viewModel == null)
			{
				this.viewModel = base.DataContext as StatsTableCellViewModel;
			}
			return this.viewModel;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);
			DragDropController.SetIsDragSource(this, true);
			base.Background = Brushes.Transparent;
			// This runs before the content presenter exists, so any root border goes in at index 0
			// and the presenter added below sits on top of it.
			this.UpdateRootBorder();
			base.MinWidth = this.GetViewModel().MinWidth;
			base.MinHeight = this.GetViewModel().MinHeight;
			// These subscriptions are undone in OnUnloaded and made again in OnLoaded when a
			// cell is reloaded after unloading.
			this.GetViewModel().PropertyChanged += this.OnViewModelPropertyChanged;
			this.GetViewModel().Background.ValueChanged += this.OnBackgroundChanged;
			base.Unloaded += this.OnUnloaded;
			base.Loaded += this.OnLoaded;
			DragDropController.SetIsDropTarget(this, true);
			base.AllowDrop = true;
			this.contentPresenter = new ContentPresenter();
			this.contentPresenter.Margin = this.GetViewModel().Padding;
			base.Children.Add(this.contentPresenter);
			this.contentPresenter.Content = this.GetViewModel().Content;
			base.SizeChanged += this.OnSizeChanged;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnBackgroundChanged(CellBackgroundViewModel background)
		{
			this.UpdateRootBorder();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			// The rendered size is written back to the view model on every size change.
			this.GetViewModel().ActualHeight = base.ActualHeight;
			this.GetViewModel().ActualWidth = base.ActualWidth;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
			case "MinWidth":
				base.MinWidth = this.GetViewModel().MinWidth;
				break;
			case "MinHeight":
				base.MinHeight = this.GetViewModel().MinHeight;
				break;
			case "IsFocused":
				this.SetFocused(this.GetViewModel().IsFocused);
				break;
			case "IsSelected":
				this.SetSelected(this.GetViewModel().IsSelected);
				break;
			case "Content":
				this.SetContent(this.GetViewModel().Content);
				break;
			case "IsDisplayOptionsMarkerShown":
				this.UpdateDisplayOptionsMarker();
				break;
			case "Padding":
				this.UpdatePadding();
				break;
			case "IsHighLighted":
				this.UpdateHighlight();
				break;
			case "Background":
			case "BorderThickness":
				this.UpdateRootBorder();
				break;
			// A span change affects the layout drawn by the parent StatsTableGrid, so the parent
			// is asked to redraw. Without such an ancestor nothing happens.
			case "ColumnSpan":
			case "RowSpan":
			{
				StatsTableGrid statsTableGrid = this.FindParent<StatsTableGrid>();
				if (statsTableGrid != null)
				{
					statsTableGrid.InvalidateVisual();
				}
				break;
			}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateHighlight()
		{
			// Highlighting drives the same selection overlay as IsSelected, through SetSelected.
			this.SetSelected(this.GetViewModel().IsHighLighted);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdatePadding()
		{
			if (this.contentPresenter != null)
			{
				this.contentPresenter.Margin = this.GetViewModel().Padding;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateDisplayOptionsMarker()
		{
			if (this.GetViewModel().IsDisplayOptionsMarkerShown)
			{
				// The marker is created and added only once, so a repeated true value adds
				// nothing.
				if (this.displayOptionsMarker == null)
				{
					this.displayOptionsMarker = this.CreateDisplayOptionsMarker();
					base.Children.Add(this.displayOptionsMarker);
				}
			}
			else if (this.displayOptionsMarker != null)
			{
				base.Children.Remove(this.displayOptionsMarker);
				this.displayOptionsMarker = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetContent(ViewModelBase content)
		{
			if (content != null)
			{
				// The presenter may have been removed by an earlier null content, so it is rebuilt
				// and added again here.
				if (this.contentPresenter == null)
				{
					this.contentPresenter = new ContentPresenter();
					base.Children.Add(this.contentPresenter);
				}
				this.contentPresenter.Content = content;
			}
			else if (this.contentPresenter != null)
			{
				base.Children.Remove(this.contentPresenter);
				this.contentPresenter = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetSelected(bool isSelected)
		{
			if (isSelected)
			{
				this.ShowSelection();
			}
			else
			{
				this.HideSelection();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetFocused(bool isFocused)
		{
			if (isFocused)
			{
				this.ShowFocus();
				return;
			}
			this.HideFocus();
			// ShowFocus removed the selection overlay, so it is restored once focus goes away if
			// the cell is still selected.
			if (this.GetViewModel().IsSelected)
			{
				this.ShowSelection();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Border CreateSelectionBorder(bool withBackground)
		{
			Border border = new Border
			{
				BorderThickness = this.GetViewModel().SelectionBorderThickness,
				BorderBrush = (Brush)this.FindResource("Accent400")
			};
			// The selection variant gets a fill, while the focus variant (withBackground false) is
			// an outline only.
			border.Background = ((!withBackground) ? null : ((Brush)this.FindResource("SelectedCellBrush")));
			border.IsHitTestVisible = false;
			// This two-way binding replaces the thickness set in the initializer and follows the
			// view model's SelectionBorderThickness. Its source is the DataContext at the time of
			// creation.
			border.SetBinding(Border.BorderThicknessProperty, new Binding
			{
				Path = new PropertyPath("SelectionBorderThickness", Array.Empty<object>()),
				Source = base.DataContext,
				Mode = BindingMode.TwoWay
			});
			// Z-index 100 keeps the overlay above the content and the root border, and hit testing
			// is off so clicks still reach the cell.
			Panel.SetZIndex(border, 100);
			return border;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Rectangle CreateDisplayOptionsMarker()
		{
			// The 11 by 11 square is aligned top-right, and its -5 top and right margins push it
			// partly past the cell's corner.
			Rectangle marker = new Rectangle
			{
				Width = 11.0,
				Height = 11.0,
				Margin = new Thickness(0.0, -5.0, -5.0, 0.0),
				Fill = (Brush)this.FindResource("Accent400"),
				HorizontalAlignment = HorizontalAlignment.Right,
				VerticalAlignment = VerticalAlignment.Top
			};
			if (this.GetViewModel().IsDisplayOptionsHidden)
			{
				marker.ToolTip = "Locked";
			}
			else
			{
				marker.ToolTip = new DisplayOptionsDescriptionView(this.GetViewModel().DisplayOptions);
			}
			// This raises the cell's own item container to z-index 1000 inside the parent
			// ItemsControl, so neighbouring cells do not cover the part of the marker that sticks
			// out.
			Panel.SetZIndex(this.FindParent<ItemsControl>().ItemContainerGenerator.ContainerFromItem(base.DataContext).Cast<UIElement>(), 1000);
			return marker;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateRootBorder()
		{
			string background = this.GetViewModel().Background?.Value?.Background;
			bool showBorder;
			// A border is shown when the background is non-null and not "Transparent", or else
			// when BorderThickness is not the default. For example, a "Transparent" background
			// with a default thickness removes the border.
			if (background != "Transparent" && this.GetViewModel()?.Background?.Value?.Background != null)
			{
				showBorder = true;
			}
			else
			{
				showBorder = !this.GetViewModel().BorderThickness.IsDefault();
			}
			if (showBorder)
			{
				this.RootBorder = this.RootBorder ?? new Border();
				if (!base.Children.Contains(this.RootBorder))
				{
					// The border is inserted just before the content presenter so the content
					// stays drawn above it. For example, with children [presenter,
					// selectionBorder] it goes in at index 0.
					int index = base.Children.Count;
					if (this.contentPresenter != null && base.Children.Contains(this.contentPresenter))
					{
						index = base.Children.IndexOf(this.contentPresenter);
					}
					base.Children.Insert(index, this.RootBorder);
				}
				// Both bindings resolve against the inherited DataContext and are set again on
				// each call.
				this.RootBorder.SetBinding(Panel.BackgroundProperty, new Binding("Background.Value.Background"));
				this.RootBorder.SetBinding(Border.BorderBrushProperty, new Binding("Border.Value.BorderBrush")
				{
					Converter = brushConverter
				});
				// A default thickness becomes 0.2, so a cell shown only because of its background
				// still gets a thin border.
				this.RootBorder.BorderThickness = (this.GetViewModel().BorderThickness.IsDefault() ? new Thickness(0.2) : this.GetViewModel().BorderThickness);
				return;
			}
			if (this.RootBorder == null)
			{
				return;
			}
			if (base.Children.Contains(this.RootBorder))
			{
				base.Children.Remove(this.RootBorder);
			}
			this.RootBorder = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowSelection()
		{
			// Checking both flags keeps the selection overlay away while focus is shown and
			// prevents adding it twice.
			if (this.isSelectionShown || this.isFocusShown)
			{
				return;
			}
			this.selectionBorder = this.selectionBorder ?? this.CreateSelectionBorder(true);
			base.Children.Add(this.selectionBorder);
			this.isSelectionShown = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HideSelection()
		{
			// Clearing the field means the next ShowSelection builds a new border.
			if (this.isSelectionShown && base.Children.Contains(this.selectionBorder))
			{
				base.Children.Remove(this.selectionBorder);
				this.isSelectionShown = false;
				this.selectionBorder = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowFocus()
		{
			if (this.isFocusShown)
			{
				return;
			}
			// Removing the selection first keeps only one overlay visible at a time.
			this.HideSelection();
			this.focusBorder = this.focusBorder ?? this.CreateSelectionBorder(false);
			base.Children.Add(this.focusBorder);
			this.isFocusShown = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HideFocus()
		{
			if (this.isFocusShown && base.Children.Contains(this.focusBorder))
			{
				base.Children.Remove(this.focusBorder);
				this.isFocusShown = false;
				this.focusBorder = null;
			}
		}

		static StatsTableCellViewManual()
		{
			brushConverter = new StringOrNullToBrushConverter();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnUnloaded(object sender, RoutedEventArgs e)
		{
			this.GetViewModel().PropertyChanged -= this.OnViewModelPropertyChanged;
			this.GetViewModel().Background.ValueChanged -= this.OnBackgroundChanged;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// Removing each handler before adding it keeps a single subscription, whether Loaded
			// follows the one made in OnInitialized or fires again after an unload.
			this.GetViewModel().PropertyChanged -= this.OnViewModelPropertyChanged;
			this.GetViewModel().PropertyChanged += this.OnViewModelPropertyChanged;
			this.GetViewModel().Background.ValueChanged -= this.OnBackgroundChanged;
			this.GetViewModel().Background.ValueChanged += this.OnBackgroundChanged;
		}
	}
}
