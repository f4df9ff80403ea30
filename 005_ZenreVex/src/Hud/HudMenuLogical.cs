/*
 * Builds the draggable HUD menu for one table and makes the menus of matching tables move
 * together. GetRootView creates the view and its view model from the properties, so those must be
 * set first. Dragging the view publishes a HudMenuMoved event whose delta is relative to the
 * table's prescale client area. Every instance subscribes in its constructor. Receivers whose
 * HudDeltaParams match the sender's, ignoring IsReplayer, shift their own view by that delta
 * measured against their own table.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

using Common;

using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Hud.Helpers;
using ZenreVex.Model;

namespace ZenreVex.Hud
{
    public class HudMenuLogical : FrameworkElementLogical
    {
        /// <summary>
        /// Supplies the TableHudManager whose prescale client area is the reference for relative
        /// move deltas.
        /// </summary>
        private readonly StatisticsViewContext __statisticsViewContextBackingField;
        private GameTypeOption __gameTypeOptionBackingField;
        private int __intBackingField;
        private ISwitchProfileDialogObserver __iSwitchProfileDialogObserverBackingField;
        private HudDeltaParams __hudDeltaParamsBackingField;
        private IntPtr __intptrBackingField;
        private bool __boolBackingField;

        /// <summary>
        /// The HUD menu of a table; it follows the moves of the menus of other tables with equal
        /// HudDeltaParams.
        /// </summary>
        public HudMenuLogical(StatisticsViewContext statisticsViewContext)
        {
            __statisticsViewContextBackingField = statisticsViewContext;
            Workflow.EventAggregator.GetEvent<HudMenuMoved>().Subscribe(OnHudMenuMovedEvent);
        }

        public GameTypeOption GameType
        {
            get => __gameTypeOptionBackingField;
            set => __gameTypeOptionBackingField = value;
        }

        public int HudProfileId
        {
            get => __intBackingField;
            set => __intBackingField = value;
        }

        public ISwitchProfileDialogObserver ISwitchProfileDialogObserver
        {
            get => __iSwitchProfileDialogObserverBackingField;
            set => __iSwitchProfileDialogObserverBackingField = value;
        }

        public HudDeltaParams HudDeltaParams
        {
            get => __hudDeltaParamsBackingField;
            set => __hudDeltaParamsBackingField = value;
        }

        public IntPtr TableHwnd
        {
            get => __intptrBackingField;
            set => __intptrBackingField = value;
        }

        public bool IsReplayer
        {
            get => __boolBackingField;
            set => __boolBackingField = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            // Giving the view a background brush, even an almost transparent one, lets its empty
            // areas take mouse input.
            var instance = new HudMenuView
            {
                DataContext = new HudMenuViewModel(GameType, HudProfileId, ISwitchProfileDialogObserver,
                    TableHwnd),
                Background = "#01000000".ToBrush()
            };
            MovingHelper.SetEnabled(instance, true);
            MovingHelper.SetContainerType(instance, MovingHelper.ContainerTypes.FindClosestParent);
            MovingHelper.SetMoveByLeftMouse(instance, value: true);
            MovingHelper.SetSubsribeOnPreviewEvents(instance, value: true);
            MovingHelper.SetAllowCaptureMouse(instance, value: false);
            MovingHelper.SetPublishBoolEventContinuosly(instance, value: true);
            // Runs after each move. It turns the drag into a delta relative to the table's client
            // area and publishes it for the other menus.
            MovingHelper.AddMovedHandler(instance, delegate (object sender, MovingHelper.MovedEventArgs args)
            {
                FrameworkElement frameworkElement = (FrameworkElement)sender;
                Rect? tablePrescaleClientArea;
                // Without a table handle or a TableHudManager the area stays null and nothing is
                // published.
                if (TableHwnd != default(IntPtr))
                {
                    TableHudManager tableHudManager = __statisticsViewContextBackingField.TableHudManager;
                    tablePrescaleClientArea = tableHudManager?.GetTablePrescaleClientArea();
                }
                else
                {
                    tablePrescaleClientArea = null;
                }
                Rect? rect = tablePrescaleClientArea;
                Grid grid = frameworkElement.FindParent<Grid>();
                // A Grid parent is also required; without one the move is not shared.
                if (rect.HasValue && grid != null)
                {
                    Point point = rect.Value.GetDeltaRelativeSize(args.Delta);
                    // When the menu was dragged out of its parent grid, the shift that brings it
                    // back into view is added to the published delta, so followers receive the
                    // corrected offset too.
                    if (frameworkElement.IsOutParentGrid())
                    {
                        point = point.Shift(frameworkElement.ShiftToVisibleArea(rect.Value));
                    }
                    Workflow.EventAggregator.GetEvent<HudMenuMoved>().Publish(new HudMenuMovedEventArgs()
                    {
                        HudMenuLogical = this,
                        Delta = point
                    });
                }
            });
            return SetProperties(instance);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnHudMenuMoved(HudMenuMovedEventArgs deltaPoint)
        {
            HudDeltaParams deltaParams = deltaPoint.HudMenuLogical.HudDeltaParams;
            // Only menus whose HudDeltaParams equal the sender's, apart from IsReplayer, follow
            // the move.
            if (!deltaParams.EqualsIgnoringIsReplayer(HudDeltaParams))
            {
                return;
            }
            // Replayer and live-table menus follow each other only when SynscronizeHUDWithRealGame
            // is on.
            if (deltaPoint.HudMenuLogical == this || (!ConfigReplayer.I.SynscronizeHUDWithRealGame && IsReplayer != deltaPoint.HudMenuLogical.IsReplayer))
            {
                return;
            }
            // The delta is applied against this table's own client area, not the sender's.
            Rect? tablePrescaleClientArea = __statisticsViewContextBackingField.TableHudManager?.GetTablePrescaleClientArea();
            if (tablePrescaleClientArea.HasValue)
            {
                HudMovingHelper.ShiftByRelativeDelta(RootView, tablePrescaleClientArea.Value, deltaPoint.Delta);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnHudMenuMovedEvent(HudMenuMovedEventArgs deltaPoint)
        {
            // Events this instance published itself are dropped before OnHudMenuMoved runs.
            if (deltaPoint.HudMenuLogical != this)
            {
                OnHudMenuMoved(deltaPoint);
            }
        }
    }
}
