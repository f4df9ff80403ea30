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
        // The handler stays on the timeline, so reusing anim with another callback runs both.
        anim.Completed += (s, e) =>
          {
            onCompleted();
          };
      }
      el.BeginAnimation(dp, anim);
    }

    /// <summary>
    /// With the default HoldEnd, the final value keeps overriding local values after completion
    /// until the animation is removed.
    /// </summary>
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
      // Starts from the current opacity, so an interrupted fade continues from wherever it
      // stopped.
      var anim = new DoubleAnimation(to, TimeSpan.FromMilliseconds(durationMs), fillBehavior)
      {
        EasingFunction = easingFunction,
        BeginTime = TimeSpan.FromMilliseconds(delayMs)
      };

      Animate(el, UIElement.OpacityProperty, anim, onCompleted);
    }
  }
}
