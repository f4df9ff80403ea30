/*
 * Wraps a StatPageItem model for the popup HUD editor, holding its bounds, border, display options
 * and content view model, and writing them back to a model on request. A drag runs OnDragStarted,
 * then any number of OnDragDelta calls, then OnDragCompleted. The start opens an undo transaction
 * that the completion ends, so every Shift pushed in between falls inside it. OnDragDelta turns
 * the thumb position and mouse shift into a DeltaSize, and Shift applies it with minimum-size
 * clamping after pushing its inverse. The other helpers place the item relative to the root, clip
 * it to enclosing items, and build mass clones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using System.Windows;
using System.Windows.Input;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatPageItemViewModel : ViewModelBase<StatPageItem>, IHasDisplayOptionsViewModel, ISelectable<StatPageItemViewModel>, ISelectable, IParent,
        IDragObserverViewModel, IMassCloneable, IHasIsDisplayOptionsHidden
    {
        #region Fields
        /// <summary>
        /// Receives the inverse operations pushed by Shift and SetBounds, and the transaction that
        /// brackets each drag.
        /// </summary>
        public readonly UndoRedoManager UndoRedoManager;
        /// <summary>
        /// Replaced at every OnDragStarted; OnDragDelta and OnDragCompleted call it, so they rely
        /// on OnDragStarted having run first.
        /// </summary>
        public IDragObserver DragObserver;

        /// <summary>
        /// Bounds as they stood when the current drag started.
        /// </summary>
        protected Rect PreviewDragBounds;
        /// <summary>
        /// True while a drag runs on an item whose width or height was NaN (auto size) at drag
        /// start.
        /// </summary>
        protected bool IsBoundsNan;

        /// <summary>
        /// Opened in OnDragStarted and ended in OnDragCompleted.
        /// </summary>
        private UndoTransaction transaction;
        private ICommand copyPageItemCommand;

        #endregion

        #region Properties

        /// <summary>
        /// The item's bounds, display options and border come from model; its content is already
        /// built. Moves and resizes go to undoRedoManager.
        /// </summary>
        public StatPageItemViewModel(StatPageItem model, ViewModelBase content, UndoRedoManager undoRedoManager, object parent)
            : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            // IdInPage is read here only; GetModel and SetModelPrivate never write it back.
            IdInPage = model.IdInPage;
            // Content is assigned before SetModel, and its setter makes this item the content's
            // parent.
            Content = content;
            CopyPageItemCommand = new RelayCommand(CopyPageItem);
            SetModel(model);
        }

        public event Action<StatPageItemViewModel> Selected;

        public event Action<StatPageItemViewModel> Unselected;
        #endregion

        #region Methods

        public override void SetModel(StatPageItem model)
        {
            // A null DisplayOptions on the model counts as default, so the marker stays hidden.
            IsDisplayOptionsMarkerShown = model.DisplayOptions != null && !model.DisplayOptions.IsDefault();
            // A null model value is replaced by fresh options, so DisplayOptions is never null
            // after this; the Changed handler keeps the marker in step with later edits.
            DisplayOptions = new DisplayOptionsViewModel(model.DisplayOptions ?? new DisplayOptions());
            DisplayOptions.Changed += DisplayOptionsModelChanged;
            Border = new BorderOptionsViewModel(model.Border);
            IsDisplayOptionsHidden = model.IsDisplayOptionsHidden;
            Bounds = new RectViewModel(model.Bounds.Rounded(0));
        }

        /// <summary>
        /// Fills the caller's model with this item's state, then adds the content's own model from
        /// GetModelBase.
        /// </summary>
        public override StatPageItem GetModel(StatPageItem model)
        {
            SetModelPrivate(model);
            model.Content = Content.GetModelBase();
            return model;
        }

        /// <summary>
        /// Writes everything except Content, which lets MassClone reuse it while cloning the
        /// content separately.
        /// </summary>
        private StatPageItem SetModelPrivate(StatPageItem m)
        {
            m.Border = Border.GetModel();
            m.Bounds = Bounds.GetModel().Rounded(0);
            m.DisplayOptions = DisplayOptions.GetModel();
            m.IsDisplayOptionsHidden = IsDisplayOptionsHidden;
            // Default options are stored as null, the mirror of SetModel reading null as default.
            if (m.DisplayOptions.IsDefault())
                m.DisplayOptions = null;
            return m;
        }

        public Guid IdInPage { get; set; }

        /// <summary>
        /// Lower limits for center-thumb moves: a move is accepted only when the new X and Y are
        /// strictly greater than these.
        /// </summary>
        public double MinXPosition;
        public double MinYPosition;
        double minWidth = 0;
        /// <summary>
        /// Used by OnDragDelta to reject middle-edge drags and by Shift to clamp the final width.
        /// </summary>
        public double MinWidth
        {
            get
            {
                return minWidth;
            }
            set
            {
                minWidth = value;
                RaisePropertyChanged(nameof(MinWidth));
            }
        }
        double minHeight = 0;
        public double MinHeight
        {
            get
            {
                return minHeight;
            }
            set
            {
                minHeight = value;
                RaisePropertyChanged(nameof(MinHeight));
            }
        }
        RectViewModel bounds;
        public RectViewModel Bounds
        {
            get
            {
                return bounds;
            }
            set
            {
                bounds = value;
                RaisePropertyChanged(nameof(Bounds));
            }
        }
        DisplayOptionsViewModel displayOptions;
        public DisplayOptionsViewModel DisplayOptions
        {
            get
            {
                return displayOptions;
            }
            set
            {
                displayOptions = value;
                RaisePropertyChanged(nameof(DisplayOptions));
            }
        }
        bool isDisplayOptionsHidden;
        public bool IsDisplayOptionsHidden
        {
            get
            {
                return isDisplayOptionsHidden;
            }
            set
            {
                isDisplayOptionsHidden = value;
                RaisePropertyChanged(nameof(IsDisplayOptionsHidden));
            }
        }
        ViewModelBase content;
        public ViewModelBase Content
        {
            get
            {
                return content;
            }
            set
            {
                content = value;
                // Non-null content is reparented to this item, so FindParent calls made from the
                // content reach it.
                if (content != null)
                    content.Parent = this;
                RaisePropertyChanged(nameof(Content));
            }
        }
        bool isSelected;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // Returning on an equal value means Selected and Unselected fire only on a real
                // change.
                if (isSelected == value)
                    return;
                isSelected = value;
                if (isSelected)
                {
                    Selected?.Invoke(this);
                    // The nearest EditorViewModel ancestor is told about the Content, not about
                    // this item.
                    var popupEditor = this.FindParent<EditorViewModel>();
                    popupEditor?.OnItemInWorkingAreaSelected(Content);
                }
                else
                {
                    Unselected?.Invoke(this);
                }
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public void Select()
        {
            IsSelected = true;
        }

        public bool IsEdgeResizingAllowed
        {
            get { return isEdgeResizingAllowed; }
            set
            {
                isEdgeResizingAllowed = value;
                RaisePropertyChanged(nameof(IsEdgeResizingAllowed));
            }
        }

        bool isEdgeResizingAllowed = false;
        bool displayOptionsMarkerShown;
        public bool IsDisplayOptionsMarkerShown
        {
            get
            {
                return displayOptionsMarkerShown;
            }
            set
            {
                displayOptionsMarkerShown = value;
                RaisePropertyChanged(nameof(IsDisplayOptionsMarkerShown));
            }
        }
        BorderOptionsViewModel border;
        public BorderOptionsViewModel Border
        {
            get
            {
                return border;
            }
            set
            {
                border = value;
                RaisePropertyChanged(nameof(Border));
            }
        }

        public ICommand CopyPageItemCommand
        {
            get { return copyPageItemCommand; }
            set { copyPageItemCommand = value; }
        }

        /// <summary>
        /// actualWidth and actualHeight are the rendered size, used only when the stored size is
        /// NaN.
        /// </summary>
        public virtual void OnDragStarted(double actualWidth, double actualHeight)
        {
            DragObserver = new StatPageItemDragObserver(this);
            DragObserver.OnDragStarted();
            PreviewDragBounds = Bounds.GetModel();

            // NaN plus a shift stays NaN, so an auto-sized item takes its rendered size for the
            // drag; OnDragCompleted puts NaN back.
            if (double.IsNaN(Bounds.Width) || double.IsNaN(Bounds.Height))
            {
                IsBoundsNan = true;
                Bounds.Width = actualWidth;
                Bounds.Height = actualHeight;
            }
            transaction = new UndoTransaction("");
            UndoRedoManager.StartTransaction(transaction);
        }

        public virtual void OnDragCompleted()
        {
            // The observer hears of the end before the auto size is restored and before the
            // transaction closes.
            DragObserver.OnDragCompleted();

            // IsBoundsNan is set only in OnDragStarted and is cleared here once the auto size is
            // restored, so later drags of the same item start fresh.
            if (IsBoundsNan)
            {
                Bounds.Width = double.NaN;
                Bounds.Height = double.NaN;
                IsBoundsNan = false;
            }

            UndoRedoManager.EndTransaction(transaction);
        }

        /// <summary>
        /// The thumb's alignment picks which edges move. With the top-left thumb dragged by (5, 3),
        /// the origin moves by 5 and 3 and the size shrinks by the same amounts, so the right and
        /// bottom edges stay fixed.
        /// </summary>
        public void OnDragDelta(double shiftX, double shiftY, HorizontalAlignment thumbHorizontalAlignment, VerticalAlignment thumbVerticalAlightment)
        {
            DeltaSize delta = null;

            if (thumbHorizontalAlignment == HorizontalAlignment.Left && thumbVerticalAlightment == VerticalAlignment.Top)
            {
                delta = new DeltaSize(shiftX, shiftY, -shiftX, -shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Left && thumbVerticalAlightment == VerticalAlignment.Center)
            {
                // Middle-edge thumbs drop a shift that would take the size below its minimum:
                // width 50, MinWidth 20, shiftX 40 gives 10, so no delta is made. Corner thumbs
                // skip this check and rely on the clamping in Shift.
                if (Bounds.Width - shiftX >= MinWidth)
                    delta = new DeltaSize(shiftX, 0, -shiftX, 0);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Left && thumbVerticalAlightment == VerticalAlignment.Bottom)
            {
                delta = new DeltaSize(shiftX, 0, -shiftX, shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Center && thumbVerticalAlightment == VerticalAlignment.Top)
            {
                if (Bounds.Height - shiftY >= MinHeight)
                    delta = new DeltaSize(0, shiftY, 0, -shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment == VerticalAlignment.Top)
            {
                delta = new DeltaSize(0, shiftY, shiftX, -shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment == VerticalAlignment.Center)
            {
                if (Bounds.Width + shiftX >= MinWidth)
                    delta = new DeltaSize(0, 0, shiftX, 00);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment == VerticalAlignment.Bottom)
            {
                delta = new DeltaSize(0, 0, shiftX, shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Center && thumbVerticalAlightment == VerticalAlignment.Bottom)
            {
                if (Bounds.Height + shiftY >= MinHeight)
                    delta = new DeltaSize(0, 0, 0, shiftY);
            }
            else//HorizontalAlignment.Center && VerticalAlignment.Center
            {
                // These hold the new X and Y, not sizes. X 10 with shiftX -15 gives -5, and the
                // move goes ahead only if that exceeds MinXPosition.
                double widthDelta = Bounds.X + shiftX;
                double heightDelta = Bounds.Y + shiftY;
                if (widthDelta > MinXPosition && heightDelta > MinYPosition)
                    delta = new DeltaSize(shiftX, shiftY, 0, 0);
            }

            // A null delta means the shift was rejected above; CanShift is a further veto point.
            if (delta != null && CanShift(delta))
            {
                Shift(delta);
                DragObserver.OnDragDelta();
            }
        }

        /// <summary>
        /// Always allows the shift here; an override can refuse one.
        /// </summary>
        public virtual bool CanShift(DeltaSize delta)
        {
            return true;
        }

        public virtual void Shift(DeltaSize delta)
        {
            StatPageItemViewModel item = this;
            // The pre-shift size is captured for undo. Reversing a shift on a NaN size would leave
            // it NaN, so undo briefly fills in this size, shifts back, and then restores NaN.
            double curWidth = Bounds.Width, curheight = Bounds.Height;
            UndoRedoManager.Push(new UndoRedoOperation<StatPageItemViewModel>(x =>
            {
                bool undoWidth = false, undoHeight = false;
                if (double.IsNaN(x.Bounds.Width))
                {
                    x.Bounds.Width = curWidth;
                    undoWidth = true;
                }
                if (double.IsNaN(x.Bounds.Height))
                {
                    x.Bounds.Height = curheight;
                    undoHeight = true;
                }

                // Undo applies the same delta multiplied by -1, going through Shift again.
                item.Shift(delta.GetMultiplied(-1));

                if (undoWidth)
                    x.Bounds.Width = double.NaN;
                if (undoHeight)
                    x.Bounds.Height = double.NaN;
            }), this);

            Bounds.X += delta.X;
            Bounds.Y += delta.Y;
            Bounds.Width += delta.Width;
            Bounds.Height += delta.Height;

            // When the left or top edge moves and the size falls below the minimum, the origin is
            // pulled back by the shortfall so the opposite edge holds. X 100, width 30, MinWidth
            // 20 and delta (15, 0, -15, 0) give X 115 and width 15; X drops by 5 to 110, width
            // clamps to 20, and the right edge stays at 130.
            if (delta.X != 0 && delta.Width != 0 && Bounds.Width < MinWidth)
                Bounds.X -= MinWidth - Bounds.Width;
            if (delta.Y != 0 && delta.Height != 0 && Bounds.Height < MinHeight)
                Bounds.Y -= MinHeight - Bounds.Height;
            // Clamping comes before RoundDeviation, so the rounded size is never taken from a size
            // under the minimum.
            Bounds.Width = Math.Max(Bounds.Width, MinWidth).RoundDeviation();
            Bounds.Height = Math.Max(Bounds.Height, MinHeight).RoundDeviation();

            Bounds.X = Bounds.X.RoundDeviation();
            Bounds.Y = Bounds.Y.RoundDeviation();
        }

        public void SetBounds(Rect bounds)
        {
            // boundsBuf comes from Bounds before the new rectangle is applied; the pushed
            // operation replays it through SetBounds, which pushes again.
            var boundsBuf = Bounds.GetModel(bounds);
            UndoRedoManager.Push(new UndoRedoOperation<StatPageItemViewModel>(x =>
            {
                x.SetBounds(boundsBuf);
            }), this, "SetBounds");
            Bounds.SetModel(bounds);
        }

        /// <summary>
        /// Content is the only child reported.
        /// </summary>
        public IEnumerable<object> GetChildren()
        {
            yield return Content;
        }

        public Thickness GetGapBetweenContent()
        {
            // A popup's non-working-area thickness is the gap; any other content gets a uniform 2.
            if (Content is PopupViewModel)
                return (Content as PopupViewModel).GetNonWorkingAreaThickness();

            return new Thickness(2);
        }

        /// <summary>
        /// Walks up the parent chain. Each enclosing item adds its X and Y plus 2, and each popup
        /// adds its left and top thickness. An item at (10, 10) inside an item at (50, 40) ends up
        /// at (62, 52) before any popup offsets.
        /// </summary>
        public Rect GetBoundsRelativeToRoot()
        {
            Rect bounds = Bounds.GetModel();
            object parent = Parent;
            while (parent != null)
            {
                if (parent is StatPageItemViewModel)
                {
                    var rect = (parent as StatPageItemViewModel).Bounds;
                    bounds = bounds.Shift(rect.X + 2, rect.Y + 2);
                }
                if (parent is PopupViewModel)
                {
                    Thickness thick = (parent as PopupViewModel).GetNonWorkingAreaThickness();
                    bounds = bounds.Shift(thick.Left, thick.Top);
                }

                // The walk stops at a null parent or one that does not implement IHasParent.
                parent = (parent as IHasParent)?.Parent;
            }

            return bounds;
        }

        public Rect GetVisibleBoundsRelativeToRoot()
        {
            // Position comes from the root-relative bounds, size from the clipped visible bounds.
            var boundsRelativeToRoot = GetBoundsRelativeToRoot();
            var visibleBounds = GetVisibleBounds();
            // A fully clipped item yields an empty Rect.
            if (visibleBounds.IsDefault())
                return new Rect();
            return new Rect(boundsRelativeToRoot.X, boundsRelativeToRoot.Y, visibleBounds.Width, visibleBounds.Height);
        }
        /// <summary>
        /// Recursively clips to the visible size of the nearest enclosing item. Only the right and
        /// bottom are clipped, since the local X and Y are compared with the parent's width and
        /// height. Parent width 100, X 80 and width 50 leave 20 visible.
        /// </summary>
        public Rect GetVisibleBounds()
        {
            StatPageItemViewModel grandParent = this.FindParent<StatPageItemViewModel>();
            if (grandParent == null)
            {
                return Bounds.GetModel();
            }
            else
            {
                var parentBounds = grandParent.GetVisibleBounds();
                double intersectionWidth = Math.Min(Bounds.Width, parentBounds.Width - Bounds.X);
                double intersectionHeigth = Math.Min(Bounds.Height, parentBounds.Height - Bounds.Y);

                if (intersectionHeigth > 0 && intersectionWidth > 0)
                    return new Rect(Bounds.X, Bounds.Y, intersectionWidth, intersectionHeigth);
                else
                    return default(Rect);
            }
        }

        public bool HasVisibleBounds()
        {
            // False when the item is clipped away entirely by an enclosing item.
            return GetVisibleBounds() != default(Rect);
        }

        /// <summary>
        /// Content is cloned in one of three ways: its own MassClone, a proto clone with its filter
        /// re-created, or a plain proto clone.
        /// </summary>
        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
        {
            ViewModelBase content;
            Model.StatPageItem model;
            if (Content is IMassCloneable)
            {
                content = (Content as IMassCloneable).MassClone(dialogResult, null, massCloneHelper);
            }
            else if (Content is Common.IFilterContainer)
            {
                content = EditorFactory.GetViewModel(Content.GetModelBase().CloneByProto(), UndoRedoManager, null);
                var underlyingItem = (Common.IFilterContainer)content;
                // If a filter is found for the copied FilterId, it is cloned through the helper
                // and the new content points at the clone.
                var filter = MultyEntityExtensions.GetFilter(underlyingItem.FilterId);
                if (filter != null)
                {
                    underlyingItem.FilterId = massCloneHelper.CloneFilter(filter, dialogResult).Id;
                }
            }
            else
            {
                content = EditorFactory.GetViewModel(Content.GetModelBase().CloneByProto(), UndoRedoManager, null);
            }

            // Copies border, bounds and display options but not Content. IdInPage comes from the
            // new model, not from this item.
            model = SetModelPrivate(new StatPageItem()).CloneByProto();

            // Display conditions are applied only when both dialog flags are set.
            if (dialogResult.ApplyDisplayConditions)
            {
                if (dialogResult.CloneByParameters)
                {
                    massCloneHelper.SetDisplayOptions(model.GetOrCreateDisplayOptions(), dialogResult);
                }
            }

            return new StatPageItemViewModel(model, content, UndoRedoManager, parent);
        }

        void CopyPageItem()
        {
            // The buffer receives a one-element list holding this view model itself.
            Common.Buffer.SetData(new List<StatPageItemViewModel>() {this});
        }

        private void DisplayOptionsModelChanged()
        {
            // Runs on every Changed event from DisplayOptions, so the marker follows edits made
            // after SetModel.
            IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault();
        }
        #endregion

    }
}
