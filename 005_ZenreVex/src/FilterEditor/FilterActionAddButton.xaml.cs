/*
 * Drives the open animation of a popup of ten add buttons and blocks toggling the popup while that
 * animation runs. A mouse-down handler chains three stages through Completed callbacks. First the
 * root grid widens from half to full width, then it slides up into place, then the close button,
 * caption and buttons fade in one after another via AddAnimation. The shared mbIsAnimating flag is
 * set at the start. It is cleared at the end of the cascade, or at any stage that finds the popup
 * already closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Common;
using ObteTia;

namespace ZenreVex.FilterEditor
{
    public partial class FilterActionAddButton
    {
        /// <summary>
        /// Duration in milliseconds of each button's fade and slide; it is passed to AddAnimation
        /// as durationMs.
        /// </summary>
        private const int miButtonWidth = 100;
        /// <summary>
        /// Step between button start times, and also the length of the widen stage and of the
        /// close-button and caption fades. Button i starts at 50·i ms, so button 10 starts at 500
        /// ms and ends at 600 ms.
        /// </summary>
        private const int miInterpolationTimeMilliseconds = 50;
        /// <summary>
        /// True from the start of an open animation until it finishes or is cut short by the popup
        /// closing; while true, OnAddButtonClick does not toggle the popup.
        /// </summary>
        private bool mbIsAnimating;

        public FilterActionAddButton()
        {
            InitializeComponent();
        }

        private new void LoadedEvent( object sender, EventArgs e )
        {
            // Hides the popup content on load so nothing shows before the first open animation.
            SetVisability( 0 );
        }

        /// <summary>
        /// Sets the opacity of the popup, caption and close button to the given value; the buttons
        /// in AddButtonsGrid are set to 0 whichever value is passed.
        /// </summary>
        private void SetVisability( int visability )
        {
            Popup.Opacity = visability;

            CreateTextBlock.Opacity = visability;

            CloseButton.Opacity = visability;

            foreach( var btn in AddButtonsGrid.Children )
            {
                ((FrameworkElement)btn).Opacity = 0;
            }
        }

        private void MainWindow_OnMouseDown( object sender, EventArgs eventArgs )
        {
            mbIsAnimating = true;
            // Resets everything to transparent so each opening replays the whole cascade, then
            // shows only the popup frame.
            SetVisability( 0 );

            Popup.Opacity = 1;

            // Starts the grid 20 pixels short of the border's height below its final place, and
            // moveAnimation later brings Y to 0. With a 300-pixel border, the grid starts 280
            // pixels down.
            var moveTransform = new TranslateTransform( 0, RootBorder.ActualHeight - 20 );

            var scaleTransform = new TransformGroup();

            scaleTransform.Children.Add( moveTransform );

            // Centering the half-width scale keeps the grid's middle fixed while it widens.
            var widthScaleTransform = new ScaleTransform( 0.5, 1 ) { CenterX = RootGrid.ActualWidth / 2 };
            scaleTransform.Children.Add( widthScaleTransform );

            RootGrid.RenderTransform = scaleTransform;

            var doubleAnimation = new DoubleAnimation( 1, TimeSpan.FromMilliseconds( miInterpolationTimeMilliseconds ) )
            {
                EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseInOut },
            };

            doubleAnimation.Completed += delegate
            {
                // If the popup was closed during this stage, the cascade stops here and the flag
                // is cleared so the add button works again.
                if( !Popup.IsOpen )
                {
                    mbIsAnimating = false;
                    return;
                }

                var moveAnimation = new DoubleAnimation( 0, TimeSpan.FromMilliseconds( 100 ) )
                {
                    EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseInOut },
                };

                moveAnimation.Completed += delegate
                {
                    if( !Popup.IsOpen )
                    {
                        mbIsAnimating = false;
                        return;
                    }

                    // FillBehavior.Stop drops the animated value at the end, so the callback sets
                    // the lasting opacity from the popup state: 1 if it is still open, 0 if it was
                    // closed meanwhile.
                    CloseButton.AnimateOpacity( 1, miInterpolationTimeMilliseconds,
                        new ExponentialEase() { EasingMode = EasingMode.EaseOut },
                        FillBehavior.Stop,
                        () => CloseButton.Opacity = Popup.IsOpen ? 1 : 0,
                        0 );
                    CreateTextBlock.AnimateOpacity( 1, miInterpolationTimeMilliseconds,
                        new ExponentialEase() { EasingMode = EasingMode.EaseOut },
                        FillBehavior.Stop,
                        () => CreateTextBlock.Opacity = Popup.IsOpen ? 1 : 0,
                        0 );

                    // Each button starts one step after the previous one, which gives a staggered
                    // cascade.
                    AddAnimation( AddButton1, miButtonWidth, miInterpolationTimeMilliseconds );
                    AddAnimation( AddButton2, miButtonWidth, miInterpolationTimeMilliseconds * 2 );
                    AddAnimation( AddButton3, miButtonWidth, miInterpolationTimeMilliseconds * 3 );

                    AddAnimation( AddButton4, miButtonWidth, miInterpolationTimeMilliseconds * 4 );
                    AddAnimation( AddButton5, miButtonWidth, miInterpolationTimeMilliseconds * 5 );
                    AddAnimation( AddButton6, miButtonWidth, miInterpolationTimeMilliseconds * 6 );
                    AddAnimation( AddButton7, miButtonWidth, miInterpolationTimeMilliseconds * 7 );
                    AddAnimation( AddButton8, miButtonWidth, miInterpolationTimeMilliseconds * 8 );
                    AddAnimation( AddButton9, miButtonWidth, miInterpolationTimeMilliseconds * 9 );

                    // Only the last button's animation clears mbIsAnimating, since it starts and
                    // finishes last at 600 ms; the animation is begun again with that handler
                    // attached.
                    DoubleAnimation d = AddAnimation( AddButton10, miButtonWidth, miInterpolationTimeMilliseconds * 10 );

                    d.Completed += delegate { mbIsAnimating = false; };
                    AddButton10.BeginAnimation( UIElement.OpacityProperty, d );
                };

                moveTransform.BeginAnimation( TranslateTransform.YProperty, moveAnimation );
            };

            widthScaleTransform.BeginAnimation( ScaleTransform.ScaleXProperty, doubleAnimation );
        }

        /// <summary>
        /// Fades the element from 0 to 1 and slides it from Y 0 to -20 over durationMs, with both
        /// delayed by beginTimeMs. It returns the fade so the caller can hook its completion, and
        /// it replaces the element's RenderTransform on each call.
        /// </summary>
        private DoubleAnimation AddAnimation( UIElement element, int durationMs, int beginTimeMs )
        {
            var widthTranslateTransform = new TranslateTransform();

            element.RenderTransform = widthTranslateTransform;

            var widthDoubleAnimation = new DoubleAnimation( 0, -20, TimeSpan.FromMilliseconds( durationMs ) )
            {
                BeginTime = TimeSpan.FromMilliseconds( beginTimeMs ),
                EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseOut },
            };

            DoubleAnimation doubleAnimation = new DoubleAnimation( 0, 1,
                TimeSpan.FromMilliseconds( durationMs ),
                FillBehavior.Stop );

            // As with the caption, the opacity after the stopped fade follows whether the popup is
            // still open.
            doubleAnimation.Completed += ( s, e ) => element.Opacity = Popup.IsOpen ? 1 : 0;

            doubleAnimation.BeginTime = TimeSpan.FromMilliseconds( beginTimeMs );

            element.BeginAnimation( UIElement.OpacityProperty, doubleAnimation );
            widthTranslateTransform.BeginAnimation( TranslateTransform.YProperty, widthDoubleAnimation );
            return doubleAnimation;
        }

		/// <summary>
		/// Обработчик события нажатия по кнопке создания элемента в фильтре действий.
		/// </summary>
		/// <param name="sender">Источник события.</param>
		/// <param name="e">Аргументы события.</param>
        private void OnAddButtonClick( object sender, RoutedEventArgs e )
        {
            // Clicks during the open animation are dropped rather than queued.
            if( !mbIsAnimating )
            {
                Popup.IsOpen = !Popup.IsOpen;
            }
        }

        private void CloseButtonClick( object sender, RoutedEventArgs e )
        {
            Popup.IsOpen = false;
        }

        private void ClosePopupClick( object sender, RoutedEventArgs e )
        {
            Popup.IsOpen = false;
        }
    }
}
