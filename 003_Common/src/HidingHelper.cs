using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Common
{
	/// <summary>
	/// An attached property that provides visibility control over UIElements.
	/// If a groupname has been provided, showing is delayed by the animation duration of an element in the same group.
	/// Also animates Opacity to make hiding animated smoothly. By default 200 ms.
	/// </summary>
	public class HidingHelper
	{
		#region Attached Properties
		public static readonly DependencyProperty VisibilityProperty = DependencyProperty.RegisterAttached(
			"Visibility",
			typeof(Visibility),
			typeof(HidingHelper),
			new PropertyMetadata(Visibility.Visible, OnVisibilityChanged));

		public static readonly DependencyProperty AnimationDurationMsProperty = DependencyProperty.RegisterAttached(
			"AnimationDurationMs",
			typeof(int),
			typeof(HidingHelper),
			new PropertyMetadata(200));

		public static readonly DependencyProperty VisibilityGroupProperty = DependencyProperty.RegisterAttached(
			"VisibilityGroup",
			typeof(string),
			typeof(HidingHelper),
			new PropertyMetadata(null));

		public static readonly DependencyProperty UnhideDelayMsProperty = DependencyProperty.RegisterAttached(
			"UnhideDelayMs",
			typeof(int),
			typeof(HidingHelper),
			new PropertyMetadata(0)); // default animation delay

		#endregion

		#region Attached Getters and Setters

		public static Visibility GetVisibility(DependencyObject obj)
		{
			return (Visibility)obj.GetValue(VisibilityProperty);
		}

		public static void SetVisibility(DependencyObject obj, Visibility value)
		{
			obj.SetValue(VisibilityProperty, value);
		}

		public static int GetAnimationDurationMs(DependencyObject obj)
		{
			return (int)obj.GetValue(AnimationDurationMsProperty);
		}

		public static void SetAnimationDurationMs(DependencyObject obj, int value)
		{
			obj.SetValue(AnimationDurationMsProperty, value);
		}

		public static string GetVisibilityGroup(DependencyObject obj)
		{
			return (string)obj.GetValue(VisibilityGroupProperty);
		}

		public static void SetVisibilityGroup(DependencyObject obj, string value)
		{
			obj.SetValue(VisibilityGroupProperty, value);
		}

		public static int GetUnhideDelayMs(DependencyObject obj)
		{
			return (int)obj.GetValue(UnhideDelayMsProperty);
		}

		public static void SetUnhideDelayMs(DependencyObject obj, int value)
		{
			obj.SetValue(UnhideDelayMsProperty, value);
		}
		#endregion

		private static void OnVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var el = d as FrameworkElement;

			// Visibility is a value type, so == on the boxed values compares references and is
			// true only for the same box.
			if (e.NewValue == e.OldValue)
				return;

			if ((Visibility)e.NewValue == Visibility.Visible)
			{
				// Before load there is no rendered frame to fade, so the element is shown at once.
				if (!el.IsLoaded)
				{
					el.Visibility = Visibility.Visible;
					return;
				}

				// The fade-in starts after the larger of the group delay and UnhideDelayMs, e.g.
				// group duration 300 and UnhideDelayMs 100 gives 300.
				int delayMs = 0; // delay while animation is not finished but element should be displayed already

				// If there is a VisibilityGroup defined, the delay is taken from the animation duration
				// of the first element in the parent panel that belongs to the same VisibilityGroup.
				if (GetVisibilityGroup(el) != null && d.FindParent<Panel>() != null)
				{
					// The first matching child may be this element itself, in which case its own
					// duration becomes the delay.
					foreach (UIElement element in d.FindParent<Panel>().Children)
					{
						if (GetVisibilityGroup(element) == GetVisibilityGroup(el))
						{
							delayMs = GetAnimationDurationMs(element);
							break; // leaving foreach loop
						}
					}
				}

				delayMs = Math.Max(delayMs, GetUnhideDelayMs(d));
				// Opacity is reset to 0 before becoming visible so the element does not flash at
				// full opacity during the delay.
				el.Opacity = 0;
				el.Visibility = Visibility.Visible;
				el.AnimateOpacity(1, GetAnimationDurationMs(d),
					new ExponentialEase { EasingMode = EasingMode.EaseOut },
					FillBehavior.HoldEnd, () =>
					{
						// The attached value is read again on completion, so a later hide that
						// started during this fade-in is not overridden.
						if (GetVisibility(el) == Visibility.Visible) // Leftover by Design: Necessary if value was changed during animation!
							el.Visibility = Visibility.Visible;
					},
					delayMs);
			}
			else if ((Visibility) e.NewValue == Visibility.Hidden ||
					 (Visibility) e.NewValue == Visibility.Collapsed)
			{
				if (!el.IsLoaded)
				{
					el.Visibility = (Visibility) e.NewValue;
					return;
				}

				// if el is already fully faded out set Visiblitity directly, so that layout does not jump
				if (el.Opacity == 0)
				{
					el.Visibility = (Visibility) e.NewValue;
					return;
				}

				// The real Visibility stays unchanged until the fade ends, so the element keeps
				// its layout space meanwhile.
				el.AnimateOpacity(0, GetAnimationDurationMs(d),
					new ExponentialEase { EasingMode = EasingMode.EaseIn },
					FillBehavior.HoldEnd, () =>
					{
						// The completion applies only if the attached value still equals this
						// target, so a show requested mid-fade wins.
						if (GetVisibility(el) == (Visibility) e.NewValue)
							// Leftover by Design: Necessary if value was changed during animation!
							el.Visibility = (Visibility) e.NewValue;
					},
					0);
			}
		}
	}
}
