/*
 * A WPF headered panel that collapses sideways into a narrow strip as wide as its arrow and
 * expands back to MaxWidth, animating the panel width, the content opacity and the arrow rotation
 * together. OnApplyTemplate looks up two named template parts and, on Loaded, creates the arrow's
 * rotation and sets the starting width and opacity from IsCollapsed without animation. After load,
 * every change of IsCollapsed runs AnimateCollapsing. Only the LeftToRight and RightToLeft
 * directions are handled, and ChooseAngleForArrowRotation throws for any other value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

using Common;

namespace ZenreVex.Common
{
    public class CollapsableHeaderedPanel : HeaderedContentControl
    {
        #region Consts

        /// <summary>
        /// The template must provide elements with these names, because the Loaded handler and
        /// AnimateCollapsing use both of them.
        /// </summary>
        private const string arrowName = "PART_DownArrow";
        private const string contentName = "PART_Content";

        #endregion

        #region Fields

        private FrameworkElement contentControl;
        private FrameworkElement downArrow;
        /// <summary>
        /// Created in the Loaded handler and rotated afterwards by AnimateArrowRotation, so arrow
        /// animations rely on the panel having loaded.
        /// </summary>
        private RotateTransform arrowRotation;

        #endregion

        #region Methods

        public static readonly DependencyProperty IsCollapsedProperty =
            DependencyProperty.Register( nameof(IsCollapsed),
                                         typeof(bool),
                                         typeof(CollapsableHeaderedPanel),
                                         new PropertyMetadata(false, OnCollapsedChanged));
        public bool IsCollapsed
        {
            get { return (bool)GetValue(IsCollapsedProperty); }
            set { SetValue(IsCollapsedProperty, value); }
        }

        /// <summary>
        /// Changes made before load are skipped here because the Loaded handler applies the current
        /// IsCollapsed state directly.
        /// </summary>
        private static void OnCollapsedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as CollapsableHeaderedPanel;
            if (control.IsLoaded)
            {
                control.AnimateCollapsing((bool)e.NewValue);
            }
        }

        public static readonly DependencyProperty CollapsingDirectionProperty =
            DependencyProperty.Register( nameof(CollapsingDirection),
                                         typeof(CollapsingDirections),
                                         typeof(CollapsableHeaderedPanel),
                                         new PropertyMetadata(CollapsingDirections.RightToLeft));
        public CollapsingDirections CollapsingDirection
        {
            get { return (CollapsingDirections)GetValue(CollapsingDirectionProperty); }
            set { SetValue(CollapsingDirectionProperty, value); }
        }

        /// <summary>
        /// Duration in milliseconds shared by the width, opacity and arrow animations; it defaults
        /// to 300.
        /// </summary>
        public static readonly DependencyProperty AnimationDurationMsProperty =
            DependencyProperty.Register(nameof(AnimationDurationMs),
                                         typeof(int),
                                         typeof(CollapsableHeaderedPanel),
                                         new PropertyMetadata(300));
        public int AnimationDurationMs
        {
            get { return (int)GetValue(AnimationDurationMsProperty); }
            set { SetValue(AnimationDurationMsProperty, value); }
        }

        public static readonly DependencyProperty SwitchIsCollapsedCommandProperty =
            DependencyProperty.Register( nameof(SwitchIsCollapsedCommand),
                                         typeof(ICommand),
                                         typeof(CollapsableHeaderedPanel),
                                         new PropertyMetadata(null));
        public ICommand SwitchIsCollapsedCommand
        {
            get { return (ICommand)GetValue(SwitchIsCollapsedCommandProperty); }
            set { SetValue(SwitchIsCollapsedCommandProperty, value); }
        }

        public static readonly DependencyProperty HeaderBackgroundProperty =
            DependencyProperty.Register( nameof(HeaderBackground),
                                         typeof(Brush),
                                         typeof(CollapsableHeaderedPanel),
                                         new PropertyMetadata(null));
        public Brush HeaderBackground
        {
            get { return (Brush)GetValue(HeaderBackgroundProperty); }
            set { SetValue(HeaderBackgroundProperty, value); }
        }

        public static readonly DependencyProperty HeaderHeightProperty =
            DependencyProperty.Register( nameof(HeaderHeight),
                                         typeof(double),
                                         typeof(CollapsableHeaderedPanel),
                                         new PropertyMetadata(double.NaN));

        public double HeaderHeight
        {
            get { return (double)GetValue(HeaderHeightProperty); }
            set { SetValue(HeaderHeightProperty, value); }
        }

        public static readonly DependencyProperty IsCollapseDialogVisibleProperty =
            DependencyProperty.Register(nameof(IsCollapseDialogVisible),
                                         typeof(bool),
                                         typeof(CollapsableHeaderedPanel),
                                         new PropertyMetadata(true));

        public bool IsCollapseDialogVisible
        {
            get { return (bool)GetValue(IsCollapseDialogVisibleProperty); }
            set { SetValue(IsCollapseDialogVisibleProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            downArrow = GetTemplateChild(arrowName) as FrameworkElement;
            contentControl = GetTemplateChild(contentName) as FrameworkElement;

            // The handler reads ActualWidth and ActualHeight, which have their measured values
            // once the panel has loaded; the pivot is the arrow's centre, so a 20 by 20 arrow
            // rotates about (10, 10).
            Loaded += (o, e) =>
            {
                // IsCollapsed is passed as the angle flag, so with RightToLeft a collapsed panel
                // starts at 270 degrees and an expanded one at 90, the same angles the collapse
                // and expand animations end on.
                arrowRotation = new RotateTransform(ChooseAngleForArrowRotation(IsCollapsed), downArrow.ActualWidth / 2, downArrow.ActualHeight / 2);
                downArrow.RenderTransform = arrowRotation;
                if (IsCollapsed)
                {
                    contentControl.Opacity = 0;
                    // The collapsed width here equals the arrow width exactly, while an animated
                    // collapse ends 2 pixels wider.
                    this.Width = downArrow.ActualWidth;
                }
                else
                {
                    // Relies on a finite MaxWidth, since WPF rejects an infinite Width.
                    this.Width = MaxWidth;
                }
            };
        }

        /// <summary>
        /// Collapse the panel in the direction that is set by "CollapsingDirection" property.
        /// </summary>
        public void AnimateCollapsing(bool shouldBecomeCollapsed)
        {
            if (shouldBecomeCollapsed)
            {
                Action animationCompleteAction;

                // For any other direction value, the panel stays as it is.
                if (CollapsingDirection == CollapsingDirections.LeftToRight || CollapsingDirection == CollapsingDirections.RightToLeft)
                {
                    // Pins the content at its current width so that it is clipped rather than laid
                    // out again as the panel narrows.
                    contentControl.Width = contentControl.ActualWidth;

                    // Runs after the width animation ends: the arrow turns, Width is set to the
                    // measured final width, and the content is removed from layout.
                    animationCompleteAction = () =>
                        {
                            AnimateArrowRotation( true );
                            this.Width = this.ActualWidth;
                            contentControl.Visibility = Visibility.Collapsed;
                        };
                    // For example, a 300 pixel panel with a 24 pixel arrow animates from 300 to 26
                    // over AnimationDurationMs, while the content fades out at the same time.
                    this.AnimateDouble(WidthProperty, this.ActualWidth, downArrow.ActualWidth + 2, AnimationDurationMs, animationCompleteAction,
                        new ExponentialEase() { EasingMode = EasingMode.EaseInOut });

                    contentControl.AnimateOpacity(0, AnimationDurationMs, new ExponentialEase() { EasingMode = EasingMode.EaseIn });
                }
            }
            else
            {
                // The content is shown at full width before the panel grows, so that it fades in
                // from opacity 0 already laid out at its final size.
                contentControl.Visibility = Visibility.Visible;
                contentControl.Width = this.MaxWidth;

                if (CollapsingDirection == CollapsingDirections.LeftToRight || CollapsingDirection == CollapsingDirections.RightToLeft)
                {
                    // MaxWidth is captured at the start so the completion action can set both
                    // MaxWidth and Width to this value.
                    double maxWidthBuf = this.MaxWidth;
                    var animationCompleteAction = new Action(() =>
                    {
                        AnimateArrowRotation( false );
                        this.MaxWidth = maxWidthBuf;
                        this.Width = maxWidthBuf;
                        // NaN gives the content automatic width again once the panel is fully
                        // expanded.
                        contentControl.Width = Double.NaN;
                    });
                    // FillBehavior.Stop releases Width when the animation ends, so the value set
                    // in the completion action becomes the lasting width.
                    this.AnimateDouble(WidthProperty, this.ActualWidth, this.MaxWidth, AnimationDurationMs, animationCompleteAction,
                        new ExponentialEase() { EasingMode = EasingMode.EaseInOut }, FillBehavior.Stop);

                    contentControl.AnimateOpacity(1, AnimationDurationMs, new ExponentialEase() { EasingMode = EasingMode.EaseOut });
                }
            }
        }

        /// <summary>
        /// Choose the down arrow angle for the direction that is set by "CollapsingDirection" property.
        /// </summary>
        /// <param name="shouldBeUnfolded">Selects the angle of the unfolded position</param>
        private double ChooseAngleForArrowRotation( bool shouldBeUnfolded )
        {
            // Angles are in degrees, and the two directions mirror each other: LeftToRight gives
            // 90 for true and 270 for false, and RightToLeft gives the reverse.
            switch ( CollapsingDirection )
            {
                case CollapsingDirections.LeftToRight:
                    return shouldBeUnfolded ? 90 : 270;

                case CollapsingDirections.RightToLeft:
                    return shouldBeUnfolded ? 270 : 90;
            }
            // Reached for any CollapsingDirection other than the two handled above.
            throw new NotImplementedException();
        }

        private void AnimateArrowRotation( bool shouldBecomeUnfolded )
        {
            // Only a target angle is given, so the animation starts from the arrow's current angle
            // and uses the same duration and easing as the width animation.
            var animation = new DoubleAnimation(
                ChooseAngleForArrowRotation( shouldBecomeUnfolded ),
                TimeSpan.FromMilliseconds( AnimationDurationMs )
            )
            {
                EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseInOut }
            };

            // This is called only from the completion actions in AnimateCollapsing, which run
            // after load, once arrowRotation exists.
            arrowRotation.BeginAnimation( RotateTransform.AngleProperty, animation );
        }

        #endregion
    }
}
