/*
 * Extension helpers that start WPF property animations on a UIElement, with an optional callback
 * run from the timeline's Completed event. AnimateDouble and AnimateOpacity build a
 * DoubleAnimation and hand it to Animate, while AnimateTranslate drives a TranslateTransform
 * directly. Delays go through BeginTime, so a 200 ms delay with a 300 ms duration finishes 500 ms
 * after the call.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;

namespace Common
{
  public static class AnimationExtensions
  {
    public static void Animate(this UIElement el, DependencyProperty dp, AnimationTimeline anim, Action onCompleted = null)
    {
      if (onCompleted != null)
      {
        // The handler is attached before BeginAnimation, so it is in place before the animation
        // starts.
        anim.Completed += (s, e) =>
          {
            onCompleted();
          };
      }
      el.BeginAnimation(dp, anim);
    }

    public static void AnimateDouble(this UIElement el, DependencyProperty dp, double from, double to, int DurationMs, Action onCompleted = null, IEasingFunction easingFunction = null, FillBehavior fillBehavior = FillBehavior.HoldEnd, int delayMs = 0)
    {
      var anim = new DoubleAnimation()
      {
        From = from,
        To = to,
        Duration = TimeSpan.FromMilliseconds(DurationMs),
        EasingFunction = easingFunction,
        FillBehavior = fillBehavior,
        BeginTime = TimeSpan.FromMilliseconds(delayMs)
      };

      el.Animate(dp, anim, onCompleted);
    }

    public static void AnimateOpacity(this UIElement el, double to, int durationMs, IEasingFunction easingFunction = null, FillBehavior fillBehavior = FillBehavior.HoldEnd, Action onCompleted = null, int delayMs = 0)
    {
      // This constructor sets no From, so opacity starts from its current value.
      var anim = new DoubleAnimation(to, TimeSpan.FromMilliseconds(durationMs), fillBehavior)
      {
        EasingFunction = easingFunction,
        BeginTime = TimeSpan.FromMilliseconds(delayMs)
      };

      Animate(el, UIElement.OpacityProperty, anim, onCompleted);
    }
  
    /// <summary>
    /// Slides the element from (fromX, fromY) to (toX, toY) through a TranslateTransform, each axis
    /// with a cubic easing of the given mode, and fades it to opacityTo over the same time.
    /// onCompleted runs when the slide ends.
    /// </summary>
    public static void AnimateTranslate(this UIElement el, double fromX, double fromY, double toX, double toY, EasingMode easingModeX, EasingMode easingModeY, double opacityTo, Action onCompleted, int durationMs, int delay = 0)
    {
      // An existing TranslateTransform is reused, and any other RenderTransform is replaced by a
      // new one.
      var transform = el.RenderTransform as System.Windows.Media.TranslateTransform;
      if (transform == null)
      {
        transform = new System.Windows.Media.TranslateTransform();
        el.RenderTransform = transform;
      }

      var duration = TimeSpan.FromMilliseconds(durationMs);
      var begin = TimeSpan.FromMilliseconds(delay);

      var animX = new DoubleAnimation(fromX, toX, duration) { EasingFunction = new CubicEase { EasingMode = easingModeX }, BeginTime = begin };
      var animY = new DoubleAnimation(fromY, toY, duration) { EasingFunction = new CubicEase { EasingMode = easingModeY }, BeginTime = begin };
      if (onCompleted != null)
        animX.Completed += (s, e) => onCompleted();

      transform.BeginAnimation(System.Windows.Media.TranslateTransform.XProperty, animX);
      transform.BeginAnimation(System.Windows.Media.TranslateTransform.YProperty, animY);
      // The fade uses the default HoldEnd fill and no easing, and starts after the same delay as
      // the slide.
      el.AnimateOpacity(opacityTo, durationMs, delayMs: delay);
    }
}
}
