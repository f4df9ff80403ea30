using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
namespace ObteTia
{
 /// <summary>
 /// Popup that slides its child in from above on opening and slides and fades it out on closing.
 /// Assumes Child is a FrameworkElement and is set by initialization.
 /// </summary>
 public class MaterialPopup : Popup
 {
  TranslateTransform slideTransform;

  protected override void OnInitialized(EventArgs e)
  {
   base.OnInitialized(e);
   Opened += HandleOpened;
   // slideTransform has not been created yet at this point, so this assigns null.
   Child.RenderTransform = slideTransform;
  }

  protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
  {
   if (e.Property == IsOpenProperty)
   {
    // Only closing is handled here; opening is driven by AnimateOpen.
    if ((bool)e.NewValue == false)
     AnimateClose();
   }
   base.OnPropertyChanged(e);
  }

  void AnimateOpen()
  {
   // Prevent hit-testing while animating.
   Child.IsHitTestVisible = false;

   // Slide the child in from above, starting one child height up...
   slideTransform = new TranslateTransform();
   Child.RenderTransform = slideTransform;

   // ... down to its resting position.
   DoubleAnimation translateTransformDouble = new DoubleAnimation
   {
    From = -(Child as FrameworkElement).ActualHeight,
    To = 0,
    EasingFunction = new ExponentialEase
    {
     EasingMode = EasingMode.EaseOut
    },
    Duration = new Duration(TimeSpan.FromMilliseconds(100)),
    FillBehavior = FillBehavior.Stop
   };

   // ... Re-enable the hit-test...
   translateTransformDouble.Completed += OpenAnimationCompleted;

   // ... And run the animation
   slideTransform.BeginAnimation(TranslateTransform.YProperty, translateTransformDouble);
  }

  void AnimateClose()
  {
   // Translate the translateTransformDouble from the top of the popup...
   var translateTransformDouble = new DoubleAnimation
   {
    From = 0,
    // ... To the same height the popup had before animation.
    To = -(Child as FrameworkElement).ActualHeight,
    EasingFunction = new ExponentialEase
    {
     EasingMode = EasingMode.EaseIn
    },
    Duration = new Duration(TimeSpan.FromMilliseconds(100))
   };

   translateTransformDouble.Completed += CloseAnimationCompleted;

   // Uses the transform made by the last AnimateOpen; if no open animation has run, slideTransform
   // is still null.
   slideTransform.BeginAnimation(TranslateTransform.YProperty, translateTransformDouble);

   // Animate the fading out of the popup.
   Child.AnimateOpacity(150, 1.0, 0.0, new ExponentialEase
   {
    EasingMode = EasingMode.EaseIn
   }, FillBehavior.Stop);
  }

  void HandleOpened(object sender, EventArgs e)
  {
   AnimateOpen();
  }

  void OpenAnimationCompleted(object sender, EventArgs e)
  {
   Child.IsHitTestVisible = true;
  }

  void CloseAnimationCompleted(object sender, EventArgs e)
  {
   if (Child != null)
   {
    Child.RenderTransform = null;
   }
  }
 }
}
