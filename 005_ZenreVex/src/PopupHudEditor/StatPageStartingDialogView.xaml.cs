/*
 * Runs a staged entrance animation for a popup of add buttons in a WPF user control. Opening the
 * popup first widens and raises the root grid, then fades in the header and close button, and
 * finally slides in each button one after another. The isOpened flag is shared by these stages and
 * the click handler, so the toggle stays locked until the sequence ends or sees the popup closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for StatPageStartingDialogView.xaml
    /// </summary>
    public partial class StatPageStartingDialogView : UserControl
    {
        private const int pointWidth = 150;
        private const int pointHeigth = 100;
        /// <summary>
        /// Set when the popup opens and cleared when the sequence finishes or finds the popup
        /// closed; while set, onAdditionClick ignores clicks so the animations are not cut off
        /// mid-way.
        /// </summary>
        private bool isOpened;
        private CreateTableCommandParameter createTableCommandParameter;

        public CreateTableCommandParameter CreateTableCommandParameter
        {
            get { return this.createTableCommandParameter; }
            set { this.createTableCommandParameter = value; }
        }
        
        private void onLoaded( object sender, EventArgs args )
        {
            // Everything starts hidden so each stage of the entrance can fade its controls in from
            // zero.
            this.setOpacity( 0 );
        }

        private void setOpacity( int opacity )
        {
            this.CreateTextBlock.Opacity = opacity;
            this.CloseButton.Opacity = opacity;

            this.ButtonAddHands.Opacity = opacity;
            this.ButtonAddNotes.Opacity = opacity;
            
            this.ButtonAddTable.Opacity = opacity;
            this.ButtonAddHands.Opacity = opacity;
            this.ButtonAddTabs.Opacity = opacity;
            this.ButtonAddPreflopDiagram.Opacity = opacity;

            this.Popup.Opacity = opacity;
        }

        private void onPopupOpened( object sender, EventArgs args )
        {
            this.isOpened = true;

            this.setOpacity( 0 );
            // The children stay hidden but the popup itself is shown, so only the grid's growth is
            // visible in the first stage.
            this.Popup.Opacity = 1;

            TranslateTransform tMove = new TranslateTransform();
            tMove.Y = 0;
            
            // The grid starts shifted down by the border height minus 20, e.g. 280 px for a 300 px
            // border, and later slides up to 0.
            tMove.Y = this.RootBorder.ActualHeight - 20;
            
            tMove.X = 0;

            TransformGroup tGroup = new TransformGroup();
            tGroup.Children.Add( tMove );

            ScaleTransform scaleTransform = new ScaleTransform( 0.5, 1 );
            // Centring the half-width scale makes the grid grow evenly from both sides to full
            // width.
            scaleTransform.CenterX = this.RootGrid.ActualWidth / 2;
            tGroup.Children.Add( scaleTransform );

            this.RootGrid.RenderTransform = tGroup;
            DoubleAnimation scaleAnimation = new DoubleAnimation( 1, TimeSpan.FromMilliseconds( 75 ) );
            scaleAnimation.EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseInOut };
            scaleAnimation.Completed += new EventHandler(
                delegate 
                { 
                    // If the popup was closed during the 75 ms widening, the sequence stops here
                    // and the toggle is unlocked.
                    if( !this.Popup.IsOpen )
                    {
                        this.isOpened = false;
                        return;
                    }

                    DoubleAnimation moveAnimation = new DoubleAnimation( 0, TimeSpan.FromMilliseconds( 150 ) );
                    moveAnimation.EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseInOut };
                    // After the upward slide, onPopupClosed runs the stage that reveals the header
                    // and buttons.
                    moveAnimation.Completed += this.onPopupClosed;
                    tMove.BeginAnimation( TranslateTransform.YProperty, moveAnimation );
                } );
            scaleTransform.BeginAnimation( ScaleTransform.ScaleXProperty, scaleAnimation );
        }

        /// <summary>
        /// Slides the element in from 60 px left while fading it in, both delayed by beginTime, and
        /// returns the opacity animation so the caller can hook its completion.
        /// </summary>
        private DoubleAnimation animateControl( UIElement el, int duration, int beginTime )
        {
            el.RenderTransform = new TranslateTransform();
            DoubleAnimation tAnim = new DoubleAnimation( -60, 0, TimeSpan.FromMilliseconds( duration ) );
            tAnim.BeginTime = TimeSpan.FromMilliseconds( beginTime );
            tAnim.EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseOut };

            el.RenderTransform.BeginAnimation( TranslateTransform.XProperty, tAnim );

            // FillBehavior.Stop releases the animated value at the end, so the handler writes the
            // base opacity itself, 1 while the popup is open and 0 otherwise, instead of snapping
            // back to the 0 set earlier.
            DoubleAnimation opAnim = new DoubleAnimation( 0, 1, TimeSpan.FromMilliseconds( duration ), System.Windows.Media.Animation.FillBehavior.Stop );
            opAnim.BeginTime = TimeSpan.FromMilliseconds( beginTime );
            opAnim.Completed += new EventHandler(
                delegate
                {
                    el.Opacity = this.Popup.IsOpen ? 1 : 0;
                } );
            el.BeginAnimation( UIElement.OpacityProperty, opAnim );
            return opAnim;
        }

        private void onAdditionClick( object sender, RoutedEventArgs args )
        {
            if( !this.isOpened )
                this.Popup.IsOpen = !this.Popup.IsOpen;
        }

        private void onCloseClick( object sender, RoutedEventArgs args )
        {
            this.Popup.IsOpen = false;
        }

        private void onPopupClosed( object sender, EventArgs args )
        {
            // Closing the popup during the slide ends the sequence and unlocks the toggle.
            if( !this.Popup.IsOpen )
            {
                this.isOpened = false;
                return;
            }

            // The completion callbacks set the base opacity because the stopped animations no
            // longer hold it.
            this.CloseButton.AnimateOpacity( 1, 75, new ExponentialEase() { EasingMode = EasingMode.EaseOut },
                FillBehavior.Stop,
                () => this.CloseButton.Opacity = this.Popup.IsOpen ? 1 : 0,
                0 );
            this.CreateTextBlock.AnimateOpacity( 1, 75, new ExponentialEase() { EasingMode = EasingMode.EaseOut },
                FillBehavior.Stop,
                () => this.CreateTextBlock.Opacity = this.Popup.IsOpen ? 1 : 0,
                0 );

            // Buttons start 100 ms apart, from 75 to 475 ms, each lasting 150 ms, so the last one
            // finishes at 625 ms.
            var op1 = animateControl( this.ButtonAddTable, 150 ,75);
            var op2 = animateControl( this.ButtonAddTabs, 150, 175);
            var op3 = animateControl( this.ButtonAddPreflopDiagram, 150, 275);
            var op4 = animateControl( this.ButtonAddHands, 150, 375);
            var op5 = animateControl( this.ButtonAddNotes, 150, 475);
            // The notes button starts last and finishes last, so its completion marks the end of
            // the whole sequence.
            op5.Completed += new EventHandler( ( s, e ) => this.isOpened = false);
        }
       
        private void onClosed( object sender, RoutedEventArgs args )
        {
            this.Popup.IsOpen = false;
        }
    }
}
