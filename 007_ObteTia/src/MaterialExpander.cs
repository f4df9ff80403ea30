using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Controls;
namespace ObteTia
{
 /// <summary>
 /// Expander that animates its content sliding and fading and turns its header arrow on expand and
 /// collapse. The animations act only on the template parts found in OnApplyTemplate and on the
 /// arrow rotation made once the arrow has loaded.
 /// </summary>
 public class MaterialExpander : Expander
 {
  string contentPartName;
  string arrowPartName;
  string rowPartName;
  string clippingBorderPartName;
  RotateTransform arrowRotation;
  FrameworkElement contentElement;
  FrameworkElement arrowElement;
  RowDefinition contentRow;
  Border clippingBorder;
  /// <summary>
  /// Length in milliseconds shared by every expand and collapse animation.
  /// </summary>
  int animationDuration = 100;
  public static readonly DependencyProperty ExpanderArrowBrushProperty;
  public static readonly DependencyProperty ClippingBorderPaddingProperty;
  public static readonly DependencyProperty ArrowDockProperty;
  public Brush ExpanderArrowBrush
  {
   get
   {
    return (Brush)GetValue(ExpanderArrowBrushProperty);
   }
   set
   {
    SetValue(ExpanderArrowBrushProperty, value);
   }
  }
  public Thickness ClippingBorderPadding
  {
   get
   {
    return (Thickness)GetValue(ClippingBorderPaddingProperty);
   }
   set
   {
    SetValue(ClippingBorderPaddingProperty, value);
   }
  }
  public Dock ArrowDock
  {
   get
   {
    return (Dock)GetValue(ArrowDockProperty);
   }
   set
   {
    SetValue(ArrowDockProperty, value);
   }
  }
  void HandleCollapsed(object sender, RoutedEventArgs e)
  {
   // Before load the template parts and arrow rotation may not exist yet, so the animation is
   // skipped.
   if (!IsLoaded) return;

   var content = contentElement;

   // Animate the content area collapsing.
   var translateTransform = new TranslateTransform(0, 0);
   content.RenderTransform = translateTransform;
   // Slides the content up by its own rendered height, so it leaves through the top edge while the
   // border clips it.
   var translateTransformDouble = new DoubleAnimation(-content.ActualHeight, TimeSpan.FromMilliseconds(animationDuration));
   translateTransformDouble.EasingFunction = new ExponentialEase
   {
    EasingMode = EasingMode.EaseIn
   };
   translateTransform.BeginAnimation(TranslateTransform.YProperty, translateTransformDouble);
   content.AnimateOpacity(animationDuration, 1.0, 0.0, new ExponentialEase()
   {
    EasingMode = EasingMode.EaseIn
   }, FillBehavior.HoldEnd);

   // Shrink the clipping border to zero height and hide it when done.
   var rowHeightDouble = new DoubleAnimation(clippingBorder.ActualHeight, (double)0, TimeSpan.FromMilliseconds(animationDuration));
   rowHeightDouble.EasingFunction = new ExponentialEase
   {
    EasingMode = EasingMode.EaseIn
   };
   rowHeightDouble.Completed += CollapseAnimationCompleted;
   clippingBorder.BeginAnimation(FrameworkElement.HeightProperty, rowHeightDouble);

   // Animate the header arrow back.
   var reset = new DoubleAnimation(0, TimeSpan.FromMilliseconds(animationDuration))
   {
    EasingFunction = new ExponentialEase
    {
     EasingMode = EasingMode.EaseInOut
    }
   };
   arrowRotation.BeginAnimation(RotateTransform.AngleProperty, reset);

   // Mark the routed event as handled to not spill it to the User's Expander.
   e.Handled = true;
  }

  void HandleExpanded(object sender, RoutedEventArgs e)
  {
   if (!IsLoaded) return;

   // Animate the expanding content area.
   clippingBorder.Visibility = Visibility.Visible;

   // The content is measured to be able to know the height when animating.
   contentElement.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

   // A translate transformation animation is needed to create a more fluid UI.
   var translateTransform = new TranslateTransform();
   contentElement.RenderTransform = translateTransform;
   var translateTransformDouble = new DoubleAnimation(-contentElement.DesiredSize.Height, 0, TimeSpan.FromMilliseconds(animationDuration));
   translateTransformDouble.EasingFunction = new ExponentialEase
   {
    EasingMode = EasingMode.EaseOut
   };
   translateTransform.BeginAnimation(TranslateTransform.YProperty, translateTransformDouble);
   contentElement.AnimateOpacity(animationDuration, 0.0, 1.0, new ExponentialEase()
   {
    EasingMode = EasingMode.EaseOut
   }, FillBehavior.HoldEnd);

   // Start the animation from 0 and stop it at max size in the end for a smoother animation.
   double minHeight = 0;
   // FillBehavior.Stop drops the animated height at the end so the local NaN set in
   // ExpandAnimationCompleted takes over; with HoldEnd the border would stay fixed at the measured
   // height and not follow later content changes.
   var fade = new DoubleAnimation(minHeight, contentElement.DesiredSize.Height, TimeSpan.FromMilliseconds(animationDuration))
   {
    FillBehavior = FillBehavior.Stop
   };

   // Change the height to NaN to enable automatic height when the animation is done.
   fade.Completed += ExpandAnimationCompleted;
   clippingBorder.BeginAnimation(FrameworkElement.HeightProperty, fade);

   // Animate the header arrow.
   arrowRotation.BeginAnimation(RotateTransform.AngleProperty, new DoubleAnimation
   {
    To = -180,
    Duration = TimeSpan.FromMilliseconds(animationDuration),
    EasingFunction = new ExponentialEase
    {
     EasingMode = EasingMode.EaseInOut
    }
   });

   // Mark the routed event as handled to not spill it to the User's Expander.
   e.Handled = true;
  }

  public override void OnApplyTemplate()
  {
   base.OnApplyTemplate();
   // Find all the named elements from the template.
   contentElement = GetTemplateChild(contentPartName) as FrameworkElement;
   arrowElement = GetTemplateChild(arrowPartName) as FrameworkElement;
   clippingBorder = GetTemplateChild(clippingBorderPartName) as Border;
   if (arrowElement != null)
   {
    arrowElement.Loaded += ArrowLoaded;
   }
  }

  /// <summary>
  /// Left empty so the base Expander gets no left-button handling from these mouse overrides.
  /// </summary>
  protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
  {
  }

  protected override void OnPreviewMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
  {
  }

  static MaterialExpander()
  {
   ExpanderArrowBrushProperty = DependencyProperty.Register(
    "ExpanderArrowBrush", typeof(Brush), typeof(MaterialExpander), new PropertyMetadata(Brushes.Black));
   ClippingBorderPaddingProperty = DependencyProperty.Register(
    "ClippingBorderPadding", typeof(Thickness), typeof(MaterialExpander), new PropertyMetadata((Thickness)default(Thickness)));
   ArrowDockProperty = DependencyProperty.Register(
    "ArrowDock", typeof(Dock), typeof(MaterialExpander), new PropertyMetadata(Dock.Right));
  }

  /// <summary>
  /// Sets visibility straight from IsExpanded with no animation; it does nothing until the template
  /// supplies the clipping border.
  /// </summary>
  void UpdateContentVisibility(object sender, RoutedEventArgs e)
  {
   if (clippingBorder != null)
   {
    if (IsExpanded)
     clippingBorder.Visibility = Visibility.Visible;
    else
     clippingBorder.Visibility = Visibility.Collapsed;
   }
  }

  void CollapseAnimationCompleted(object sender, EventArgs e)
  {
   clippingBorder.Visibility = Visibility.Collapsed;
  }

  void ExpandAnimationCompleted(object sender, EventArgs e)
  {
   // NaN means auto height, so the border sizes to its content again after the expand.
   clippingBorder.Height = double.NaN;
  }

  void ArrowLoaded(object sender, RoutedEventArgs e)
  {
   // Pivot is the arrow's centre, so the arrow must already be laid out; the start angle matches
   // the current state, -180 when expanded.
   arrowRotation = new RotateTransform(IsExpanded ? -180 : 0, arrowElement.ActualWidth / 2, arrowElement.ActualHeight / 2);
   arrowElement.RenderTransform = arrowRotation;
  }
 }
}
