namespace ZenreVex.Common
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Media;
	using System.Windows.Media.Animation;

	/// <summary>
	/// Represents a collapsable side panel
	/// </summary>
	public class SidePanel : ContentControl
	{
		/// <summary>
		/// Name of the DownArrow part
		/// </summary>
		private const string DownArrow = "PART_DownArrow";

		/// <summary>
		/// Name of the Content part
		/// </summary>
		private const string Content = "PART_Content";

		/// <summary>
		/// Collapsing arrow
		/// </summary>
		private FrameworkElement downArrow;

		/// <summary>
		/// Inner content object
		/// </summary>
		private FrameworkElement content;

		/// <summary>
		/// Rotate transform for the arrow
		/// </summary>
		private RotateTransform rotateTransform;

		/// <summary>
		/// Translate transform for the collapsable
		/// </summary>
		private TranslateTransform translateTransform = new TranslateTransform();

		/// <summary>
		/// Is collapsed dependency property
		/// </summary>
		public static readonly DependencyProperty IsCollapsedProperty = DependencyProperty.Register(
			"IsCollapsed",
			typeof(bool),
			typeof(SidePanel),
			new PropertyMetadata(false, OnIsCollapsedChanged));

		/// <summary>
		/// Collapsing direction dependency property
		/// </summary>
		public static readonly DependencyProperty CollapsingDirectionProperty = DependencyProperty.Register(
			"CollapsingDirection",
			typeof(CollapsingDirections),
			typeof(SidePanel),
			new PropertyMetadata(CollapsingDirections.RightToLeft));

		/// <summary>
		/// AnimationDuration
		/// </summary>
		public static readonly DependencyProperty AnimationDurationMsProperty = DependencyProperty.Register(
			"AnimationDurationMs",
			typeof(int),
			typeof(SidePanel),
			new PropertyMetadata(300));

		/// <summary>
		/// Command for switching the panel state
		/// </summary>
		public static readonly DependencyProperty SwitchIsCollapsedCommandProperty = DependencyProperty.Register(
			"SwitchIsCollapsedCommand",
			typeof(ICommand),
			typeof(SidePanel),
			new PropertyMetadata());

		/// <summary>
		/// IsDialogVisible dependency property
		/// </summary>
		public static readonly DependencyProperty IsCollapseDialogVisibleProperty = DependencyProperty.Register(
			"IsCollapseDialogVisible",
			typeof(bool),
			typeof(SidePanel),
			new PropertyMetadata(true));

		/// <summary>
		/// Header dependency property
		/// </summary>
		public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
			"Header",
			typeof(object),
			typeof(SidePanel),
			new PropertyMetadata());

		/// <summary>
		/// Gets or sets a value indicating whether the panel is collapsed
		/// </summary>
		public bool IsCollapsed
		{
			get
			{
				return (bool)this.GetValue(IsCollapsedProperty);
			}

			set
			{
				this.SetValue(IsCollapsedProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the collapsing direction
		/// </summary>
		public CollapsingDirections CollapsingDirection
		{
			get
			{
				return (CollapsingDirections)this.GetValue(CollapsingDirectionProperty);
			}

			set
			{
				this.SetValue(CollapsingDirectionProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets animation duration in milliseconds
		/// </summary>
		public int AnimationDurationMs
		{
			get
			{
				return (int)this.GetValue(AnimationDurationMsProperty);
			}

			set
			{
				this.SetValue(AnimationDurationMsProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the command for switching the state of the panel
		/// </summary>
		public ICommand SwitchIsCollapsedCommand
		{
			get
			{
				return (ICommand)this.GetValue(SwitchIsCollapsedCommandProperty);
			}

			set
			{
				this.SetValue(SwitchIsCollapsedCommandProperty, value);
			}
		}

		/// <summary>
		/// Represents is dialog visible
		/// </summary>
		public bool IsCollapseDialogVisible
		{
			get
			{
				return (bool)this.GetValue(IsCollapseDialogVisibleProperty);
			}

			set
			{
				this.SetValue(IsCollapseDialogVisibleProperty, value);
			}
		}

		/// <summary>
		/// Represents collapsable header
		/// </summary>
		public object Header
		{
			get
			{
				return this.GetValue(HeaderProperty);
			}

			set
			{
				this.SetValue(HeaderProperty, value);
			}
		}

		/// <summary>
		/// Handler for when the collapsed state changes; animates the panel once it is loaded.
		/// </summary>
		/// <param name="dependenceObject">Instance of the dependency object</param>
		/// <param name="args">Property changed arguments</param>
		private static void OnIsCollapsedChanged(DependencyObject dependenceObject, DependencyPropertyChangedEventArgs args)
		{
			var panel = dependenceObject as SidePanel;
			if (panel != null)
			{
				// Animation runs only after Loaded, because rotateTransform is created in the
				// Loaded handler. Before that, OnApplyTemplate applies the collapsed state
				// directly without animating.
				if (panel.IsLoaded)
				{
					panel.AnimateCollapsing((bool)args.NewValue);
				}
			}
		}

		/// <inheritdoc />
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			content = this.GetTemplateChild(Content) as FrameworkElement;
			this.downArrow = this.GetTemplateChild(DownArrow) as FrameworkElement;

			// Arrow rotation is built on Loaded rather than here, because the arrow's ActualWidth
			// and ActualHeight are still 0 before layout.
			this.Loaded += this.CollapsablePanel_LoadedAsync;

			// When a command is bound, clicks on the arrow are not wired here and the command is
			// expected to toggle IsCollapsed. This is checked only once, when the template is
			// applied.
			if (this.SwitchIsCollapsedCommand == null)
			{
				this.downArrow.PreviewMouseUp += this.DownArrowMouseUp;
			}

			content.RenderTransform = this.translateTransform;

			// Starting collapsed reproduces the end state of HideElement: content hidden and
			// shifted right by MaxWidth.
			if (this.IsCollapsed)
			{
				content.Visibility = Visibility.Hidden;
				this.translateTransform.X = this.MaxWidth;
			}
		}

		/// <summary>
		/// Start animation of collapsing or expanding the panel
		/// </summary>
		/// <param name="shouldBecomeCollapsed">Should the panel be collapsed</param>
		public void AnimateCollapsing(bool shouldBecomeCollapsed)
		{
			if (shouldBecomeCollapsed)
			{
				// Only DownToUp and RightToLeft animate. Any other direction does nothing here,
				// and GetAngle throws for it, including from the Loaded handler.
				if (this.CollapsingDirection == CollapsingDirections.DownToUp || this.CollapsingDirection == CollapsingDirections.RightToLeft)
				{
					// Fixes the width at its current rendered size before the content slides out.
					content.Width = content.ActualWidth;

					// No From value, so the slide starts from the current X. Reversing mid-slide
					// continues from where the panel is instead of jumping.
					var da = new DoubleAnimation(
						this.MaxWidth,
						TimeSpan.FromMilliseconds(this.AnimationDurationMs))
						{
							EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseInOut }
						};
					// Content is hidden only after the slide ends, so it stays visible while
					// moving out.
					da.Completed += this.HideElement;

					this.translateTransform.BeginAnimation(TranslateTransform.XProperty, da);
					this.AnimateArrow(true);
				}
			}
			else
			{
				// Made visible before sliding in, so the content is seen during the whole expand.
				content.Visibility = Visibility.Visible;

				if (this.CollapsingDirection == CollapsingDirections.DownToUp || this.CollapsingDirection == CollapsingDirections.RightToLeft)
				{
					var da = new DoubleAnimation(
						0,
						TimeSpan.FromMilliseconds(this.AnimationDurationMs))
						{
							EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseInOut }
						};
					da.Completed += this.ShowElement;

					this.translateTransform.BeginAnimation(TranslateTransform.XProperty, da);
					this.AnimateArrow(false);
				}
			}
		}

		/// <summary>
		/// Define rotation angle depend on collapsing state and direction
		/// </summary>
		/// <param name="isCollapsed">Collapsing state</param>
		/// <returns>Corresponding angle</returns>
		private double GetAngle(bool isCollapsed)
		{
			if (this.CollapsingDirection == CollapsingDirections.RightToLeft)
			{
				if (isCollapsed)
				{
					// Collapsed and expanded angles are 180 degrees apart, e.g. RightToLeft turns
					// 90 to 270. DownToUp uses the same pair reversed.
					return 270;
				}
				else
				{
					return 90;
				}
			}

			if (this.CollapsingDirection == CollapsingDirections.DownToUp)
			{
				if (isCollapsed)
				{
					return 90;
				}
				else
				{
					return 270;
				}
			}

			throw new NotSupportedException();
		}

		/// <summary>
		/// Starts arrow rotation annimation depending on collapsing state.
		/// </summary>
		/// <param name="isCollapsed">Collapsing state</param>
		private void AnimateArrow(bool isCollapsed)
		{
			// Slide and arrow share duration and easing, so both finish together. The default 300
			// gives 0.3 s.
			var animation = new DoubleAnimation(
						this.GetAngle(isCollapsed),
						TimeSpan.FromMilliseconds(this.AnimationDurationMs))
					{
						EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseInOut }
					};

			this.rotateTransform.BeginAnimation(RotateTransform.AngleProperty, animation);
		}

		/// <summary>
		/// Handler for when the panel is loaded
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event arguments</param>
		private void CollapsablePanel_LoadedAsync(object sender, RoutedEventArgs e)
		{
			// Rotates about the arrow's centre, e.g. a 16x16 arrow turns about (8, 8).
			this.rotateTransform = new RotateTransform(this.GetAngle(this.IsCollapsed), this.downArrow.ActualWidth / 2, this.downArrow.ActualHeight / 2);
			this.downArrow.RenderTransform = this.rotateTransform;
		}

		/// <summary>
		/// Handler for when the inner button of collapsing is clicked
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event arguments</param>
		private void DownArrowMouseUp(object sender, MouseButtonEventArgs e)
		{
			// Goes through OnIsCollapsedChanged, which starts the animations.
			this.IsCollapsed = !this.IsCollapsed;
		}

		/// <summary>
		/// Handler for when the animation of collapsing is finished
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event arguments</param>
		private void HideElement(object sender, EventArgs e)
		{
			// Stores the end position as the base value of X as well.
			this.translateTransform.X = this.MaxWidth;

			content.Visibility = Visibility.Hidden;
		}

		/// <summary>
		/// Handler for when the animationof expanding is finished
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event arguments</param>
		private void ShowElement(object sender, EventArgs e)
		{
			this.translateTransform.X = 0;
		}
	}
}
