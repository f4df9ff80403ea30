/*
 * Lets WPF elements become drag sources and drop targets through attached properties, with a
 * single drag held in static fields. A source's drag start calls StartDrag, which records the
 * window, the start point and the DragInfo built from the source's DataContext, then blocks in
 * DoDragDrop. While it runs, window handlers and DragMoveAdorner move an optional preview adorner.
 * Drop targets ask DragDropCastHelper whether the data can land on their DataContext, and deliver
 * it if so. When DoDragDrop returns, StartDrag unhooks its handlers and restores the saved state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common;

public class DragDropController
{
    private static Window _currentWindow;
    private static Point _dragStartPoint;
    private static Point _dragStartRelativePoint;
    private static DragInfo _dragData;
    /// <summary>
    /// The window's own AllowDrop, saved by StartDrag and restored when the drag ends or is
    /// refused.
    /// </summary>
    private static bool _allowDrop;
    private static DraggedAdorner _draggedAdorner;
    private static FrameworkElement _sourceElement;
    private static Point _draggedAdornerOffset;
    /// <summary>
    /// Guards StartDrag, so a second start while DoDragDrop is still running returns at once.
    /// </summary>
    private static bool _dragging;
    public static readonly DependencyProperty IsDragSourceProperty
        = DependencyProperty.RegisterAttached("IsDragSource", typeof(bool), typeof(DragDropController), new PropertyMetadata(false, IsDragSourceDefined));

    public static readonly DependencyProperty AdornerTemplateProperty
        = DependencyProperty.RegisterAttached("AdornerTemplate", typeof(DataTemplate), typeof(DragDropController), new PropertyMetadata(null));

    public static readonly DependencyProperty IsDropTargetProperty
        = DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool), typeof(DragDropController), new PropertyMetadata(false, IsDropTargetDefined));

    public static readonly DependencyProperty IsDraggingProperty
        = DependencyProperty.RegisterAttached("IsDragging", typeof(bool), typeof(DragDropController), new PropertyMetadata(false));

    public static readonly DependencyProperty AdornerTemplateConverterProperty
        = DependencyProperty.RegisterAttached("AdornerTemplateConverter", typeof(AdornerTemplateConverter), typeof(DragDropController), new PropertyMetadata(null));

    public static readonly DependencyProperty RoutingStrategyProperty
        = DependencyProperty.RegisterAttached("RoutingStrategy", typeof(RoutingStrategy), typeof(DragDropController), new PropertyMetadata(RoutingStrategy.Bubble));


    #region DependencyProperty Properties
    public static bool GetIsDragSource(DependencyObject obj) => (bool)obj.GetValue(IsDragSourceProperty);
    public static void SetIsDragSource(DependencyObject obj, bool value) => obj.SetValue(IsDragSourceProperty, value);

    public static DataTemplate GetAdornerTemplate(DependencyObject obj) => (DataTemplate)obj.GetValue(AdornerTemplateProperty);
    public static void SetAdornerTemplate(DependencyObject obj, DataTemplate value) => obj.SetValue(AdornerTemplateProperty, value);

    public static bool GetIsDropTarget(DependencyObject obj) => (bool)obj.GetValue(IsDropTargetProperty);
    public static void SetIsDropTarget(DependencyObject obj, bool value) => obj.SetValue(IsDropTargetProperty, value);

    public static bool GetIsDragging(DependencyObject obj) => (bool)obj.GetValue(IsDraggingProperty);
    public static void SetIsDragging(DependencyObject obj, bool value) => obj.SetValue(IsDraggingProperty, value);

    public static AdornerTemplateConverter GetAdornerTemplateConverter(DependencyObject obj) => (AdornerTemplateConverter)obj.GetValue(AdornerTemplateConverterProperty);
    public static void SetAdornerTemplateConverter(DependencyObject obj, AdornerTemplateConverter value) => obj.SetValue(AdornerTemplateConverterProperty, value);

    public static RoutingStrategy GetRoutingStrategy(DependencyObject obj) => (RoutingStrategy)obj.GetValue(RoutingStrategyProperty);
    public static void SetRoutingStrategy(DependencyObject obj, RoutingStrategy value) => obj.SetValue(RoutingStrategyProperty, value);
    #endregion

    #region IsDropTarget
    private static void IsDropTargetDefined(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Only a change to true hooks up the element; a change to false leaves earlier handlers in
        // place.
        if (d is FrameworkElement element && Equals(e.NewValue, true))
        {
            element.AllowDrop = true;
            element.Drop += Drop;
            element.DragOver += DropDragOver;
        }
    }

    private static void DropDragOver(object sender, DragEventArgs e)
    {
        void SetCanDropped(FrameworkElement element, DragInfo data)
        {
            // Effects start at None and become Move only when CanDrop accepts, and Handled is set
            // only then. A refused drag therefore bubbles on to the window's ProcessDragOver,
            // while an accepted one never reaches it, because that handler skips handled events.
            e.Effects = DragDropEffects.None;
            // Data parts that depend on the drop target are told about the hovered element before
            // CanDrop is asked.
            data.GetDatasDependantOnDropTarget().ForEach(x => x.OnDragOver(element));
            if (DragDropCastHelper.CanDrop(element.DataContext, data))
            {
                e.Effects = DragDropEffects.Move;
                e.Handled = true;
            }
        }

        var target = sender as FrameworkElement;

        // A drag from outside (no drag of ours running) has no preview to move.
        if (_dragData == null)
        {
            return;
        }

        DragMoveAdorner(e.GetPosition(_currentWindow));
        SetCanDropped(target, _dragData);
    }
    private static void Drop(object sender, DragEventArgs e)
    {
        // Drops with no source element are ignored, and the preview is removed before the drag
        // data is checked.
        if (_sourceElement == null)
        {
            return;
        }

        DetachDraggedAdorner();
        FrameworkElement el = sender as FrameworkElement;
        if (_dragData == null)
        {
            return;
        }

        // DropPoint is in the target's coordinates. For a ScrollViewer it is shifted by the
        // content scroll offsets, so it refers to the scrolled content rather than the visible
        // area.
        _dragData.DropPoint = e.GetPosition(el);
        if (el is ScrollViewer)
        {
            _dragData.DropPoint = _dragData.DropPoint.Shift(el.Cast<ScrollViewer>().ContentHorizontalOffset,
                                                            el.Cast<ScrollViewer>().ContentVerticalOffset);
        }
        if (DragDropCastHelper.CanDrop(el.DataContext, _dragData))
        {
            DragDropCastHelper.Drop(el.DataContext, _dragData);
            e.Handled = true;
        }

    }
    #endregion

    #region IsDragSource
    private static void IsDragSourceDefined(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Runs on every change of the value. It enables the start-drag event and adds both a
        // bubbling and a preview handler, and RoutingStrategy decides which of the two acts.
        StartDragEvent.SetEnabled(d, true);
        StartDragEvent.AddDragInitiatedHandler(d, (o, args) =>
        {
            if (GetRoutingStrategy(o as DependencyObject) == RoutingStrategy.Bubble)
            {
                StartDrag(o.Cast<FrameworkElement>());
                args.Handled = true;
            }
        });
        StartDragEvent.AddPreviewDragInitiatedHandler(d, (o, args) =>
        {
            if (GetRoutingStrategy(o as DependencyObject) == RoutingStrategy.Tunnel)
            {
                StartDrag(o.Cast<FrameworkElement>());
                args.Handled = true;
            }
        });
    }
    private static void StartDrag(FrameworkElement element)
    {
        if (_dragging)
        {
            return;
        }

        _dragging = true;

        _sourceElement = element;
        _currentWindow = Window.GetWindow(_sourceElement);
        _allowDrop = _currentWindow.AllowDrop;
        // The window must accept drops so that its DragEnter and DragOver fire anywhere under the
        // pointer and keep the preview moving.
        _currentWindow.AllowDrop = true;
        _dragStartPoint = Mouse.GetPosition(_currentWindow);
        _dragStartRelativePoint = Mouse.GetPosition(_sourceElement);
        _dragData = DragDropCastHelper.GetDragData(_sourceElement.DataContext);

        // With no drag data there is nothing to drag, so the saved state is restored and no drag
        // starts.
        if (_dragData == null)
        {
            _currentWindow.AllowDrop = _allowDrop;
            SetIsDragging(_sourceElement, false);
            _dragging = false;
            return;
        }

        SetIsDragging(_sourceElement, true);
        _currentWindow.DragEnter += ProcessDrapEnter;
        _currentWindow.DragOver += ProcessDragOver;
        _currentWindow.DragLeave += DragLeave;
        try
        {
            // DoDragDrop blocks until the drag ends with a drop or a cancel, so the code after it
            // runs once per drag. An exception is logged, and the cleanup below still runs.
            DragDrop.DoDragDrop(_sourceElement, _dragData, DragDropEffects.All);
            DetachDraggedAdorner();
        }
        catch (Exception e)
        {
            LogSessions.Main.LogException("in DrapDropController.StartDrag", e);
        }
        _currentWindow.DragEnter -= ProcessDrapEnter;
        _currentWindow.DragOver -= ProcessDragOver;
        _currentWindow.DragLeave -= DragLeave;
        _dragData = null;
        _currentWindow.AllowDrop = _allowDrop;
        SetIsDragging(_sourceElement, false);
        _dragging = false;
    }

    #endregion

    private static void ProcessDrapEnter(object o, DragEventArgs args)
    {
        DragMoveAdorner(args.GetPosition(_currentWindow));
        // Entering the window offers all effects; DragOver below falls back to None whenever no
        // drop target has handled the event.
        args.Effects = DragDropEffects.All;
        args.Handled = true;
    }

    private static void ProcessDragOver(object o, DragEventArgs args)
    {
        DragMoveAdorner(args.GetPosition(_currentWindow));
        args.Effects = DragDropEffects.None;
        args.Handled = true;
    }

    private static void DragLeave(object sender, DragEventArgs e)
    {
        e.Handled = true;
    }

    private static void DragMoveAdorner(Point dropPoint)
    {
        // The preview is built lazily on the first move, and only when the source has an
        // AdornerTemplate. Without one, every call returns here and no preview shows.
        if (_draggedAdorner == null)
        {
            if (GetAdornerTemplate(_sourceElement) == null)
            {
                return;
            }

            var layer = AdornerLayer.GetAdornerLayer(_currentWindow.Content as FrameworkElement);
            _draggedAdorner = new DraggedAdorner(_sourceElement.DataContext, GetAdornerTemplate(_sourceElement), _sourceElement, layer);
        }

        // X is the pointer's travel since the start, plus its starting offset inside the source,
        // less half the preview width; Y is the travel plus _draggedAdornerOffset.Y plus 15.
        // Example: start at (100,50) in the window and (30,10) in the source, pointer now at
        // (160,80), width 40: X = 160-100+30-20 = 70, Y = 30 + offset Y + 15.
        var offsetX = dropPoint.X - _dragStartPoint.X + _dragStartRelativePoint.X - _draggedAdorner.ActualWidth / 2;

        _draggedAdorner.SetPosition(offsetX, dropPoint.Y - _dragStartPoint.Y + _draggedAdornerOffset.Y + 15);
    }

    private static void DetachDraggedAdorner()
    {
        // Null-safe, and clearing the field makes the next drag build a fresh preview.
        _draggedAdorner?.Detach();
        _draggedAdorner = null;
    }

    private static DataTemplate GetAdornerTemplate(DependencyObject d, DragInfo dragInfo)
    {
        // A converter set on the element takes precedence and picks a template from the drag data;
        // otherwise the plain AdornerTemplate is used.
        return GetAdornerTemplateConverter(d) != null ? GetAdornerTemplateConverter(d).Convert(dragInfo) : GetAdornerTemplate(d);
    }
}
/// <summary>
/// Carries the dragged values keyed by type, plus the point where they were dropped, which Drop
/// fills in using the target's coordinates.
/// </summary>
public class DragInfo
{
    public Dictionary<Type, object> Datas = new Dictionary<Type, object>();
    public Point DropPoint;
    public T GetData<T>()
    {
        // Matches by value, not by key: the first stored value assignable to T is returned. With
        // no match the default pair's null Value is cast, giving null for reference types and
        // throwing for value types.
        return (T)Datas.FirstOrDefault(x => x.Value is T).Value;
    }

    public DragInfo AddData<T>(T data)
    {
        // Keyed by the compile-time T, so AddData<object>(x) and AddDataAndCast(x) file the same
        // value under different keys; returns this for chaining.
        Datas.AddOrSet(typeof(T), data);
        return this;
    }

    public void AddDataAndCast(object data)
    {
        // Null data is skipped, since its runtime type is needed for the key.
        if (data != null)
        {
            Datas.AddOrSet(data.GetType(), data);
        }
    }

    public IEnumerable<IDependsOnDropTarget> GetDatasDependantOnDropTarget()
    {
        return Datas.Values.OfType<IDependsOnDropTarget>();
    }
}
