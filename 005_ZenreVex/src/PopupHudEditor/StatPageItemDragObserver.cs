/*
 * Tracks an item being dragged in the popup HUD editor and picks the stat page that receives it
 * when it is dropped. OnDragStarted must run first, to record the item's enclosing item and page,
 * the candidate popup items and the item's descendants. Each OnDragDelta recomputes the target
 * from the item's position and flags only that page with WantsReceiveItem. OnDragCompleted moves
 * the item into the target's coordinates and onto it as one undoable step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.PopupHudEditor
{
    public class StatPageItemDragObserver : IDragObserver
    {
        public void OnDragCompleted()
        {
            try
            {
                // When the last delta found no target, the item stays where it is.
                if (_moveToPage != null)
                {
                    var parent = ViewModelTreeHelper.FindParent<StatPageItemViewModel>(_moveToPage);
                    // The area is the enclosing item's content region in root coordinates; a page
                    // with no enclosing item gets an unbounded area at the origin.
                    var offsetArea = parent != null ? parent.GetBoundsRelativeToRoot().Shift(parent.GetGapBetweenContent().Left, parent.GetGapBetweenContent().Top) : new Rect(0, 0, Double.PositiveInfinity, Double.PositiveInfinity);
                    var bounds = item.GetBoundsRelativeToRoot();
                    // Converts root coordinates into the area's local coordinates, keeping at
                    // least 2 units from the left and top.
                    var x = Math.Max(2, bounds.X - offsetArea.X);
                    var y = Math.Max(2, bounds.Y - offsetArea.Y);

                    // Keeps a 10 unit margin on the right and bottom: with area width 200 and item
                    // width 50, x = 180 becomes 140. An infinite size never triggers this.
                    if (x + bounds.Width > offsetArea.Width - 10) { x = offsetArea.Width - bounds.Width - 10; }
                    if (y + bounds.Height > offsetArea.Height - 10) { y = offsetArea.Height - bounds.Height - 10; }

                    item.SetBounds(new Rect(Math.Max(2, x), Math.Max(2, y), bounds.Width, bounds.Height));

                    var parentPopup = item.Parent as StatPageViewModel;
                    // Removing and adding inside one transaction makes the move a single undo
                    // step.
                    using (new UndoTransaction(parentPopup.UndoRedoManager, ""))
                    {
                        parentPopup.RemoveItem(item);
                        _moveToPage.AddItem(item, true).IsSelected = true;
                    }

                    _moveToPage.WantsReceiveItem = false;
                }
            }
            catch (Exception ex)
            {
                LogSessions.Editor.LogExceptionUnique("in StatPageItemDragObserver.OnDragCompleted", ex, null, Level.Warning);
            }
        }

        private readonly StatPageItemViewModel item;

        public StatPageItemDragObserver(StatPageItemViewModel item)
        {
            this.item = item;
        }
        private List<object> _allChildren;
        private StatPageViewModel _currentPage;
        private List<StatPageItemViewModel> _allPopups;
        
        StatPageItemViewModel _movableTableParent;
        StatPageViewModel _movableTableParentPage;
        StatPageViewModel _moveToPage;
        StatPageViewModel _prevSelectedPage;

        public void OnDragStarted()
        {
            try
            {
                // The first enclosing item found, if any, is the one the item can be dragged out
                // of in OnDragDelta.
                _movableTableParent = item.GetAllParents().OfType<StatPageItemViewModel>().FirstOrDefault();
                if (_movableTableParent != null)
                {
                    _movableTableParentPage = _movableTableParent.GetAllParents().OfType<StatPageViewModel>().FirstOrDefault();
                }

                _currentPage = item.GetAllParents().OfType<StatPageViewModel>().Last();
                _allPopups = _currentPage.GetAllItems().Where(x => x.Content is PopupViewModel && x.Content.Cast<PopupViewModel>().SelectedStatPage != null).ToList();

                // After reversing, OnDragDelta tries items in the reverse of GetAllItems order and
                // stops at the first match.
                _allPopups.Reverse();
                // Descendants are excluded as targets so the item cannot be dropped into itself.
                _allChildren = item.GetAllChildren().ToList();
            }
            catch (Exception ex)
            {
                LogSessions.Editor.LogExceptionUnique("in StatPageItemDragObserver.OnDragStarted", ex, null, Level.Warning);
            }
        }

        public void OnDragDelta()
        {
            try
            {
                var area = new Rect();
                var dragedItemCenter = item.GetBoundsRelativeToRoot().Center();
                _moveToPage = null;
                foreach (var popup in _allPopups.Where(x => x != item && x != _movableTableParent && !_allChildren.Contains(x)))
                {
                    area = popup.GetVisibleBoundsRelativeToRoot();
                    var popupVm = popup.Content.Cast<PopupViewModel>();
                    if (!area.Contains(dragedItemCenter)) //wants receive only within bounds
                    {
                        continue;
                    }
                    if (popupVm.SelectedStatPage == null) //we wont receive items, because it will never available to modify popup
                    {
                        continue;
                    }
                    // A popup takes the item only if no nested popup item on its selected page
                    // also contains the center, leaving the drop to that nested popup.
                    if (popupVm.SelectedStatPage.StatPageItems.Where(x => x.Content is PopupViewModel).All(x => !x.Bounds.GetModel().Contains(dragedItemCenter)))
                    {
                        popupVm.SelectedStatPage.WantsReceiveItem = true;
                        _moveToPage = popupVm.SelectedStatPage;
                        break;
                    }
                }

                if (_movableTableParent != null)
                {
                    var offset = item.Bounds.Center;
                    // A center past the enclosing item's width or height, or an X or Y below -10,
                    // means the item is dragged out, which overrides any popup match.
                    if (offset.X > _movableTableParent.Bounds.Width || offset.Y > _movableTableParent.Bounds.Height || item.Bounds.X < -10 || item.Bounds.Y < -10)
                    {
                        _moveToPage = _movableTableParentPage;
                        _moveToPage.WantsReceiveItem = true;
                    }
                }

                // Clears the flag on every other candidate page so only the target shows as
                // receiving.
                _allPopups.Select(x => x.Content).Cast<PopupViewModel>().Select(x => x.SelectedStatPage).NotEqual(_moveToPage)
                    .ForEach(x => x.WantsReceiveItem = false);

                if (_movableTableParentPage != _moveToPage && _movableTableParentPage != null)
                {
                    _movableTableParentPage.WantsReceiveItem = false;
                }
            }
            catch (Exception ex)
            {
                LogSessions.Editor.LogException("in StatPageItemDragObserver.OnDragDelta", ex);
            }
        }
    }
}
