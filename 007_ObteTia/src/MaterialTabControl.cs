/*
 * Draws a marker rectangle from the template next to the selected tab header and animates the
 * marker, the content and newly created tabs. OnApplyTemplate finds the marker. Loaded places it
 * at once and then subscribes the SelectionChanged handler, which later moves it to each new
 * selection. OnSelectionChanged holds back the base selection update until the outgoing content
 * has slid away, then slides the new content in. prevSelectedIndex carries the last selection
 * between calls to pick the slide direction, and the public marker methods let outside code move
 * the marker directly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace ObteTia
{
    /// <summary>
    /// Представляет меню вкладок с анимациями
    /// </summary>
    public class MaterialTabControl : TabControl, IMaterialItemsControl
    {
        #region Static fields
        /// <summary>
        /// Used as the duration of both the margin and the size animations in
        /// AnimateSelectionMarker; the default is 300 ms.
        /// </summary>
        public static readonly DependencyProperty SelectionSwitchAnimDurationMsProperty =
           DependencyProperty.Register("SelectionSwitchAnimDurationMs", typeof(int), typeof(MaterialTabControl), new PropertyMetadata(300));

        public static readonly DependencyProperty SelectionMarkerBrushProperty =
            DependencyProperty.Register(nameof(SelectionMarkerBrush), typeof(Brush), typeof(MaterialTabControl), new PropertyMetadata(Brushes.LightGray));

        /// <summary>
        /// When false, or before the control is loaded, OnSelectionChanged calls the base method at
        /// once with no fade or slide.
        /// </summary>
        public static readonly DependencyProperty IsContentSwitchAnimatedProperty =
            DependencyProperty.Register("IsContentSwitchAnimated", typeof(bool), typeof(MaterialTabControl), new PropertyMetadata(true));

        public static readonly DependencyProperty HeaderBackgroundBrushProperty =
            DependencyProperty.Register("HeaderBackgroundBrush", typeof(Brush), typeof(MaterialTabControl), new PropertyMetadata(null));

        public static readonly DependencyProperty ContentBackgroundBrushProperty =
            DependencyProperty.Register("ContentBackgroundBrush", typeof(Brush), typeof(MaterialTabControl), new PropertyMetadata(null));

        public static readonly DependencyProperty HeaderSeparatorBrushProperty =
            DependencyProperty.Register("HeaderSeparatorBrush", typeof(Brush), typeof(MaterialTabControl), new PropertyMetadata(null));

        public static readonly DependencyProperty HeaderCornerRadiusProperty =
            DependencyProperty.Register("HeaderCornerRadius", typeof(Thickness), typeof(MaterialTabControl), new PropertyMetadata(new Thickness()));

        public static readonly DependencyProperty SelectionMarkerSizeProperty =
            DependencyProperty.Register("SelectionMarkerSize", typeof(double), typeof(MaterialTabControl), new PropertyMetadata(4D));

        /// <summary>
        /// Read only by AnimateTabAppearance; when false, a new tab gets no grow animation but its
        /// completion action, the marker animation, still runs at once.
        /// </summary>
        public static readonly DependencyProperty EnableTabCreationAnimationProperty =
            DependencyProperty.Register("EnableTabCreationAnimation", typeof(bool), typeof(MaterialTabControl), new PropertyMetadata(true));

        /// <summary>
        /// Включает или отключает анимацию появления вкладок
        /// </summary>
        public bool EnableTabCreationAnimation
        {
            get { return (bool)GetValue(EnableTabCreationAnimationProperty); }
            set { SetValue(EnableTabCreationAnimationProperty, value); }
        }

        /// <summary>
        /// Толщина маркера отображения текущей вкладки в header'е
        /// </summary>
        public double SelectionMarkerSize
        {
            get { return (double)GetValue(SelectionMarkerSizeProperty); }
            set { SetValue(SelectionMarkerSizeProperty, value); }
        }
        #endregion

        /// <summary>
        /// Set from the template part PART_SelectionMarker; PlaceSelectionMarker and the
        /// SelectionChanged handler return early while it is null.
        /// </summary>
        private Rectangle selectionMarker;
        /// <summary>
        /// Used only as the fallback duration in AnimateTranslateX when durationms is 0, not for
        /// the marker.
        /// </summary>
        private const int selectionAnimDurationMs = 150;
        /// <summary>
        /// Starts at 0 and holds the SelectedIndex seen after the last handled change;
        /// OnSelectionChanged compares it with the new index to choose the slide direction.
        /// </summary>
        private int prevSelectedIndex;
        private bool areTabsMoving;

        /// <summary>
        /// Looked up in the template on every access, so it reflects the currently applied template
        /// and is null if the template has no such part.
        /// </summary>
        private ContentPresenter selectedContentHost => GetTemplateChild("PART_SelectedContentHost") as ContentPresenter;

        /// <summary>
        /// Длительность анимации маркера отображения текущей вкладки в header'е (мс)
        /// </summary>
        public int SelectionSwitchAnimDurationMs
        {
            get { return (int)GetValue(SelectionSwitchAnimDurationMsProperty); }
            set { SetValue(SelectionSwitchAnimDurationMsProperty, value); }
        }

        /// <summary>
        /// Цвет маркера отображения текущей вкладки в header'е
        /// </summary>
        public Brush SelectionMarkerBrush
        {
            get { return (Brush)GetValue(SelectionMarkerBrushProperty); }
            set { SetValue(SelectionMarkerBrushProperty, value); }
        }

        /// <summary>
        /// Включает или отключает анимацию переключения выбранной вкладки
        /// </summary>
        public bool IsContentSwitchAnimated
        {
            get { return (bool)GetValue(IsContentSwitchAnimatedProperty); }
            set { SetValue(IsContentSwitchAnimatedProperty, value); }
        }

        /// <summary>
        /// Цвет фона header'а
        /// </summary>
        public Brush HeaderBackgroundBrush
        {
            get { return (Brush)GetValue(HeaderBackgroundBrushProperty); }
            set { SetValue(HeaderBackgroundBrushProperty, value); }
        }

        /// <summary>
        /// Цвет фона области содержимого
        /// </summary>
        public Brush ContentBackgroundBrush
        {
            get { return (Brush)GetValue(ContentBackgroundBrushProperty); }
            set { SetValue(ContentBackgroundBrushProperty, value); }
        }

        /// <summary>
        /// Цвет разделителя между вкладками в header'е
        /// </summary>
        public Brush HeaderSeparatorBrush
        {
            get { return (Brush)GetValue(HeaderSeparatorBrushProperty); }
            set { SetValue(HeaderSeparatorBrushProperty, value); }
        }

        /// <summary>
        /// Радиусы скругения углов Header'а
        /// </summary>
        public Thickness HeaderCornerRadius
        {
            get { return (Thickness)GetValue(HeaderCornerRadiusProperty); }
            set { SetValue(HeaderCornerRadiusProperty, value); }
        }

        /// <summary>
        /// Placing the marker needs layout slots, which exist only after the control is loaded, so
        /// the work is deferred to Loaded.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            Loaded += MaterialTabControl_Loaded;
        }

        /// <summary>
        /// The first placement is immediate and unanimated; marker animations through the
        /// SelectionChanged handler begin only after this point.
        /// </summary>
        private void MaterialTabControl_Loaded(object sender, RoutedEventArgs e)
        {
            SelectionChanged += MaterialTabControl_SelectionChanged;

            PlaceSelectionMarker();
        }

        /// <summary>
        /// Aligning the marker to the left (horizontal strips) or top (left strip) makes its
        /// Margin.Left or Margin.Top act as an offset from the start of the strip, which
        /// PlaceSelectionMarker and AnimateSelectionMarker rely on.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            selectionMarker = GetTemplateChild("PART_SelectionMarker") as Rectangle;
            if (selectionMarker == null)
                return;

            if (TabStripPlacement == Dock.Top || TabStripPlacement == Dock.Bottom)
                selectionMarker.HorizontalAlignment = HorizontalAlignment.Left;
            else if (TabStripPlacement == Dock.Left)
                selectionMarker.VerticalAlignment = VerticalAlignment.Top;
        }

        /// <summary>
        /// When the container for the selected item is prepared, its Loaded event is used to place
        /// the marker once the tab has a layout slot.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            if (Equals(item, SelectedItem))
                GetSelectedTabItem().Loaded += MaterialTabControl_Loaded1;
        }

        /// <summary>
        /// One-shot handler: it unsubscribes itself so that later Loaded events on the same tab do
        /// not move the marker again.
        /// </summary>
        private void MaterialTabControl_Loaded1(object sender, RoutedEventArgs e)
        {
            PlaceSelectionMarker();
            (sender as FrameworkElement).Loaded -= MaterialTabControl_Loaded1;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            if (IsLoaded && IsContentSwitchAnimated)
            {
                if (prevSelectedIndex != -1)
                {
                    // A selection cleared to -1 calls the base method at once and returns
                    // without updating prevSelectedIndex. The next change is then compared with
                    // the last real index.
                    if (SelectedIndex == -1)
                    {
                        base.OnSelectionChanged(e);
                        return;
                    }

                    // Example: moving from index 0 to 2 gives 0 - 2 < 0, so shiftX is 50; the old
                    // content slides to -50 (left) and the new one enters from +100. Moving from 2
                    // to 0 gives shiftX -50, the mirror image.
                    var shiftX = prevSelectedIndex - SelectedIndex < 0 ? 50 : -50;

                    // The old content fades from 1 to 0 over 75 ms while the slide below runs for
                    // the same 75 ms.
                    UIElementExtensions.AnimateOpacity(
                        selectedContentHost,
                        75,
                        from: 1,
                        to: 0,
                        new ExponentialEase { EasingMode = EasingMode.EaseIn },
                        FillBehavior.HoldEnd);

                    // The base call is deferred to this slide's Completed event, so the old
                    // content stays visible while it leaves.
                    AnimateTranslateX(
                        selectedContentHost,
                        0,
                        -shiftX,
                        () =>
                        {
                            // TabControl updates the displayed content and raises SelectionChanged
                            // only here, so the marker handler also starts after the 75 ms exit.
                            base.OnSelectionChanged(e);

                            UIElementExtensions.AnimateOpacity(
                                selectedContentHost,
                                150,
                                from: 0,
                                to: 1,
                                new ExponentialEase { EasingMode = EasingMode.EaseOut },
                                FillBehavior.HoldEnd);

                            // The new content starts at 2 * shiftX, on the side opposite to where
                            // the old content left, and slides to 0 over 150 ms while fading in.
                            AnimateTranslateX(
                                selectedContentHost,
                                2 * shiftX,
                                0,
                                null,
                                150,
                                EasingMode.EaseOut);
                        },
                        75,
                        EasingMode.EaseOut);
                }
                else
                    base.OnSelectionChanged(e);
            }
            else
                base.OnSelectionChanged(e);

            // Updated right away, before the deferred base call runs, so a second change within 75
            // ms is compared with this index.
            prevSelectedIndex = SelectedIndex;
        }

        /// <summary>
        /// Ставит маркер под выбранную вкладку без анимации
        /// </summary>
        private void PlaceSelectionMarker()
        {
            // Each lookup may fail before layout or container generation, and each failure leaves
            // the marker unchanged.
            if (SelectedItem == null)
                return;

            var selectedTabItem = GetSelectedTabItem();
            if (selectedTabItem == null)
                return;

            if (selectionMarker == null)
                return;

            // The layout slot is in the coordinates of the tab's parent panel; for example, a slot
            // at x 120 and 80 wide gives Margin.Left 120 and Width 80.
            var bounds = LayoutInformation.GetLayoutSlot(selectedTabItem);

            if (TabStripPlacement == Dock.Top || TabStripPlacement == Dock.Bottom)
            {
                selectionMarker.Margin = new Thickness(bounds.Left, 0, 0, 0);
                selectionMarker.Width = bounds.Width;
            }
            else if (TabStripPlacement == Dock.Left)
            {
                selectionMarker.Margin = new Thickness(0, bounds.Top, 0, 0);
                selectionMarker.Height = bounds.Height;
            }
        }

        /// <summary>
        /// A tab that is already loaded gets only the marker animation; a tab that is not yet
        /// loaded is treated as newly created and is animated once its Loaded event fires.
        /// </summary>
        private void MaterialTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (selectionMarker == null || SelectedItem == null)
                return;

            var selectedTabItem = GetSelectedTabItem();
            if (selectedTabItem == null)
                return;

            if (selectedTabItem.IsLoaded)
                AnimateSelectionMarker();
            else
            {
                selectedTabItem.LayoutTransform = new TranslateTransform(-150, 0);

                // When ItemsControlExentensions.GetIsMovingItem is true for this control, the
                // appearance animation is skipped and only the marker is moved.
                if (!ItemsControlExentensions.GetIsMovingItem(this))
                    selectedTabItem.Loaded += (s, e1) => AnimateTabAppearance(selectedTabItem, () => AnimateSelectionMarker());
                else
                    selectedTabItem.Loaded += (s, e1) => AnimateSelectionMarker();
            }
        }

        /// <summary>
        /// A non-default bounds argument replaces the current layout slot of the selected tab as
        /// the target; default(Rect) means "use the current slot".
        /// </summary>
        public void AnimateSelectionMarker(Rect bounds = default(Rect))
        {
            // Any exception raised while finding the slot or starting the animations is swallowed,
            // and the marker stays where it was.
            try
            {
                var curBounds = bounds != default(Rect) ? bounds : LayoutInformation.GetLayoutSlot(GetSelectedTabItem());

                ThicknessAnimation marginAnim;
                DoubleAnimation animation;

                if (TabStripPlacement == Dock.Top || TabStripPlacement == Dock.Bottom)
                {
                    marginAnim = new ThicknessAnimation
                    {
                        To = new Thickness(curBounds.Left, 0, 0, 0),
                        Duration = TimeSpan.FromMilliseconds(SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut },
                        FillBehavior = FillBehavior.Stop
                    };
                    // The margin animation uses FillBehavior.Stop and writes the final margin as a
                    // local value on completion, so later direct Margin assignments such as
                    // ShiftSelectionMarker are not overridden by a held animation.
                    marginAnim.Completed += (s, e) => selectionMarker.Margin = new Thickness(curBounds.Left, 0, 0, 0);
                    animation = new DoubleAnimation
                    {
                        To = curBounds.Width,
                        Duration = TimeSpan.FromMilliseconds(SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut }
                    };
                    if (double.IsNaN(selectionMarker.Width))
                        animation.From = 0;
                    selectionMarker.BeginAnimation(MarginProperty, marginAnim);
                    // Width is animated only when both the target slot width and the marker's
                    // current Width are numbers, for example not a Width still left at Auto.
                    if (!double.IsNaN(curBounds.Width) && !double.IsNaN(selectionMarker.Width))
                        selectionMarker.BeginAnimation(WidthProperty, animation);
                }
                else if (TabStripPlacement == Dock.Left || TabStripPlacement == Dock.Right)
                {
                    marginAnim = new ThicknessAnimation
                    {
                        To = new Thickness(0, curBounds.Top, 0, 0),
                        Duration = TimeSpan.FromMilliseconds(SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut },
                        FillBehavior = FillBehavior.Stop
                    };
                    marginAnim.Completed += (s, e) => selectionMarker.Margin = new Thickness(0, curBounds.Top, 0, 0);
                    animation = new DoubleAnimation
                    {
                        To = curBounds.Height,
                        Duration = TimeSpan.FromMilliseconds(SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut }
                    };
                    if (double.IsNaN(selectionMarker.Height))
                        animation.From = 0;
                    selectionMarker.BeginAnimation(MarginProperty, marginAnim);
                    if (!double.IsNaN(curBounds.Height) && !double.IsNaN(selectionMarker.Height))
                        selectionMarker.BeginAnimation(HeightProperty, animation);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Grows the tab's MaxWidth (or MaxHeight for a left strip) from 0 to its measured size
        /// over 300 ms; for a 90 px wide tab MaxWidth runs 0 to 90. It returns the timeline so
        /// callers can observe it.
        /// </summary>
        private AnimationTimeline AnimateTabAppearance(TabItem tabItem, Action completedAction = null)
        {
            // When the animation is disabled this runs completedAction at once and returns null.
            if (!EnableTabCreationAnimation)
            {
                if (completedAction != null)
                    completedAction.Invoke();
                return null;
            }

            var t = new TranslateTransform();
            tabItem.RenderTransform = t;

            AnimationTimeline result = null;

            if (TabStripPlacement == Dock.Top || TabStripPlacement == Dock.Bottom)
            {
                #region horizontal
                // ActualWidth is read after Loaded, when the tab has been measured, so it is the
                // full size the tab grows to.
                result = new DoubleAnimation
                {
                    From = 0,
                    To = tabItem.ActualWidth,
                    Duration = TimeSpan.FromMilliseconds(300),
                    EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut },
                    FillBehavior = FillBehavior.Stop
                };
                (result as DoubleAnimation).Completed += (s, e) =>
                {
                    // Once the stopped animation releases MaxWidth, an infinite local value leaves
                    // the tab unconstrained, and only then does completedAction move the marker to
                    // the final slot.
                    tabItem.MaxWidth = double.PositiveInfinity;
                    if (completedAction != null)
                        completedAction.Invoke();
                };
                tabItem.BeginAnimation(FrameworkElement.MaxWidthProperty, result as DoubleAnimation);
                #endregion
            }
            else if (TabStripPlacement == Dock.Left)
            {
                #region vertical
                result = new DoubleAnimation
                {
                    From = 0,
                    To = tabItem.ActualHeight,
                    Duration = TimeSpan.FromMilliseconds(300),
                    EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut },
                    FillBehavior = FillBehavior.Stop
                };
                (result as DoubleAnimation).Completed += (s, e) =>
                {
                    tabItem.MaxHeight = double.PositiveInfinity;
                    if (completedAction != null)
                        completedAction.Invoke();
                };
                tabItem.BeginAnimation(FrameworkElement.MaxHeightProperty, result as DoubleAnimation);
                #endregion
            }

            return result;
        }

        /// <summary>
        /// Returns null when SelectedItem is null or its container has not been generated yet.
        /// </summary>
        public TabItem GetSelectedTabItem() => ItemContainerGenerator.ContainerFromItem(SelectedItem) as TabItem;

        /// <summary>
        /// areTabsMoving is true only for the duration of the synchronous
        /// ItemsControlExentensions.MoveItem call.
        /// </summary>
        public void MoveItem(int fromIndex, int toIndex, Rect finalSlotBounds)
        {
            areTabsMoving = true;
            ItemsControlExentensions.MoveItem(this, fromIndex, toIndex, finalSlotBounds);
            areTabsMoving = false;
        }

        /// <summary>
        /// Offsets the marker relative to its current margin; for example, Margin.Left 120 with dx
        /// 15 gives 135. Right and bottom are reset to 0.
        /// </summary>
        public void ShiftSelectionMarker(double dx, double dy)
            => selectionMarker.Margin = new Thickness(selectionMarker.Margin.Left + dx, selectionMarker.Margin.Top + dy, 0, 0);

        /// <summary>
        /// Sets an absolute margin, unlike ShiftSelectionMarker, which adds to the current one.
        /// </summary>
        public void SetSelectionMarkerMargin(double left, double top)
            => selectionMarker.Margin = new Thickness(left, top, 0, 0);

        /// <summary>
        /// Each call replaces the element's RenderTransform with a new TranslateTransform at from,
        /// so any slide still running on the previous transform no longer affects the element.
        /// </summary>
        private void AnimateTranslateX(UIElement elem, double from, double to, Action onCompleted = null, int durationms = 0, EasingMode easingMode = EasingMode.EaseInOut)
        {
            TranslateTransform translateTransform;
            DoubleAnimation animation;
            if (durationms == 0)
                durationms = selectionAnimDurationMs;

            translateTransform = new TranslateTransform(from, 0);
            elem.RenderTransform = translateTransform;
            // The animation has no From, so it runs from the transform's current X, which was just
            // set to from, towards to.
            animation = new DoubleAnimation(to, TimeSpan.FromMilliseconds(durationms))
            {
                EasingFunction = new ExponentialEase { EasingMode = easingMode }
            };
            if (onCompleted != null)
                animation.Completed += (s, e) => onCompleted();
            translateTransform.BeginAnimation(TranslateTransform.XProperty, animation);
        }
    }
}
