using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using ZenreVex.Hud.Helpers;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ObteTia;
using Brushes = System.Windows.Media.Brushes;

namespace ZenreVex.DataView
{
	public partial class StatPageItemViewLogical : BorderLogical, IDoubleClickObserver
	{
		/// <summary> Read-only context. </summary>
		public readonly StatisticsViewContext Context;

		/// <summary> Item that needs to be shown. </summary>
		public StatPageItem StatPageItem { get; set; }

		/// <summary> Data we need to calculate statistics for. </summary>
		public StatisticsViewData Data { get; set; }

		/// <summary> In which our item was initially created. </summary>
		public HudDeltaParams HudDeltaParams { get; set; }

		/// <summary> In which HUD the item needs to be shown (hereroes seat is zero). </summary>
		public int SeatNmbInHud { get; set; }

		/// <summary> Player for whom statistics need to be shown. Can be null if General Stats Named Config page item to be shown. </summary>
		public NicknameRoom? Player { get; set; }

		/// <summary> Identifies player, ex. "note by nickname" or "note by referencenick" </summary>
		public PlayerAliasKey PlayerAliasKey { get; set; }

		/// <summary>
		/// The item's content becomes the child: a stats table, a preflop diagram or a hands list.
		/// </summary>
		public StatPageItemViewLogical(StatPageItem statPageItem, StatisticsViewData data, StatisticsViewContext context, HudDeltaParams hudDeltaParams)
		{
			StatPageItem = statPageItem;
			Data = data;
			Context = context;
			HudDeltaParams = hudDeltaParams;
			PlayerAliasKey = data.PlayerAliasKey;
			if (data.Psd != null)
				Player = data.Player;

			var content = GetContentLogicalView(statPageItem.Content, data, context);
			if (content != null)
				AddLogicalChild(content);

			if (context.IsHud)
				Workflow.EventAggregator.GetEvent<StatPageItemMovedInHud>().Subscribe(OnStatPageItemMovedInHud);
		}

		private static FrameworkElementLogical GetContentLogicalView(object content, StatisticsViewData data, StatisticsViewContext context)
		{
			switch (content)
			{
				case StatsTable statsTable:
					return new StatsTableViewLogical(statsTable, data, context);
				case PreflopDiagramOptions preflopDiagramOptions:
					return new PreflopDiagramViewLogical(preflopDiagramOptions, data, context);
				case HandsContainer handsContainer:
					return new HandsContainerViewLogical(data, context, handsContainer.FilterId.GetEntity<Filter>(), null);
				default:
					return null;
			}
		}

		/// <summary> Get root UI-element for the logical view. </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FrameworkElement GetRootView()
		{
			FrameworkElement rootView = UpdateView(new BorderlessEmptyBorder());

			if (Context.IsHud)
			{
				if (!Context.IsInnerPopup)
				{
					//No need to move innerpopups, as long as we catch the popup PreviewMouseLeftButtonDown
					HudMovingHelper.BindToMovingEvents(rootView, OnStatPageItemMoved);
				}

				// Together with the almost transparent background set next, this lets clicks
				// anywhere on the border reach the handler, not only on drawn content.
				rootView.MouseLeftButtonDown += MouseLeftButtonDownForStatisticsPopup;

				((Border)rootView).Background = "#01000000".ToBrush();
				if (Context.IsTableStatsMode)
				{
					// The light-blue frame marks table stats mode, but never on anonymous tables
					// or on the hero's own HUD.
					if (!Context.IsAnonimousTable && !Context.IsHudOnHero)
					{
						((Border)rootView).BorderThickness = new Thickness(1);
						((Border)rootView).BorderBrush = Brushes.LightBlue;
						((Border)rootView).CornerRadius = new CornerRadius(2);
					}
				}
			}

			// Replayer and anonymous tables return here without the double-click toggle.
			if (Context.IsReplayer || Context.IsAnonimousTable)
			{
				return rootView;
			}

			if (Context.IsHud && !Context.IsStatisticsProhibited)
			{
				// With this set, double clicks are routed to this item's OnDoubleClick.
				DoubleClickHelper.SetByRightClick(rootView, true);
				DoubleClickHelper.SetDoubleClickObserver(rootView, this);
			}

			return rootView;
		}

		/// <summary> Called when item was moved in another HUD/position (updates locations) </summary>
		private void OnStatPageItemMovedInHud(StatPageItemMovedInHudEventArgs args, FrameworkElement rootView)
		{
			// The sender already moved by dragging, so it must not shift a second time.
			if (args.StatPageItemViewLogical == this)
			{
				return;
			}

			// Moves are mirrored only to items with the same HUD delta params, whatever their
			// replayer flag.
			if (!args.StatPageItemViewLogical.HudDeltaParams.EqualsIgnoringIsReplayer(HudDeltaParams))
			{
				return;
			}

			// Unless replayer sync is enabled, replayer HUDs and live HUDs never mirror each
			// other.
			if (!ConfigReplayer.I.SynscronizeHUDWithRealGame && Context.IsReplayer != args.StatPageItemViewLogical.Context.IsReplayer)
			{
				return;
			}

			var tableArea = Context.TableHudManager?.GetTableClientArea();
			if (tableArea == null)
			{
				return;
			}

			var area = HudScaleHelper.GetHudTableArea(tableArea.Value);
			var size = area.PrescaledClientAreaSize;
			// The delta is a fraction of the table size, so 0.05 on an 800-pixel-wide area shifts
			// the margin by 40 pixels.
			rootView.ShiftMargin(size.Width * args.Delta.X, size.Height * args.Delta.Y);
		}

		/// <summary> Post event when the statpage item is moved </summary>
		private void OnStatPageItemMoved(object sender, MovingHelper.MovedEventArgs e)
		{
			try
			{
				Border border = (Border)sender;
				FrameworkElement frameworkElement = (FrameworkElement)border.Child;
				var tableArea = Context.TableHudManager?.GetTableClientArea();
				Grid grid = border.FindParent<Grid>();
				// Without a table area or a parent grid, the move is neither clamped nor
				// published.
				if (!tableArea.HasValue || grid == null)
				{
					return;
				}

				var hudTableArea = HudScaleHelper.GetHudTableArea(tableArea.Value);
				var size = hudTableArea.PrescaledClientAreaSize;
				var delta = HudMovingHelper.GetDeltaRelativeSize(hudTableArea.PrescaledClientArea, e.Delta);
				// For a ClippingBorder, the size of its inner child is used.
				frameworkElement = (FrameworkElement)((frameworkElement as ClippingBorder)?.Child) ?? frameworkElement;

				// The item is clamped to stay fully inside the grid.
				if (border.Margin.Left < 0.0
					|| border.Margin.Top < 0.0
					|| border.Margin.Left + frameworkElement.ActualWidth > grid.ActualWidth - 1.0
					|| border.Margin.Top + frameworkElement.ActualHeight > grid.ActualHeight - 1.0)
				{
					Thickness oldMargin = border.Margin;
					border.Margin = new Thickness(Math.Min(grid.ActualWidth - frameworkElement.ActualWidth - 2.0, Math.Max(0.0, border.Margin.Left)), Math.Min(grid.ActualHeight - frameworkElement.ActualHeight - 2.0, Math.Max(0.0, border.Margin.Top)), 0.0, 0.0);
					// Example: a 500-wide grid, a 100-wide element and left 450 give left 398; the
					// -52 correction is added to the delta so mirrored items receive the clamped
					// move.
					delta = delta.Shift((border.Margin.Left - oldMargin.Left) / size.Width, (border.Margin.Top - oldMargin.Top) / size.Height);
				}

				Workflow.EventAggregator.GetEvent<StatPageItemMovedInHud>().Publish(new StatPageItemMovedInHudEventArgs
				{
					StatPageItemViewLogical = this,
					Delta = delta
				});
			}
			catch (Exception exception)
			{
				// Errors are logged and never rethrown from the drag handler.
				LogSessions.Hud.LogExceptionUnique("in OnStatPageItemMoved", exception, null, Gurock.SmartInspect.Level.Warning);
			}
		}

		/// <summary> On double click handler. </summary>
		public void OnDoubleClick()
		{
			// Zoom hands ignore the toggle.
			if (Context.TableHudManager.CurrentHudData.Hand.IsZoom)
			{
				return;
			}

			if (Context.IsStatisticsProhibited)
			{
				return;
			}

			// Items without a player, such as general stats, cannot switch modes.
			if (!Player.HasValue)
			{
				throw new InvalidOperationException("Can't process double click when Player is null");
			}

			// The context flips first, so the manager receives the new mode.
			Context.TableStatsMode(!Context.IsTableStatsMode);
			Context.TableHudManager.HandleTableStatsModeSwitch(Player.Value.Nickname, Context.IsTableStatsMode);
		}

		/// <summary> Returns a string that represents the current object. </summary>
		public override string ToString()
		{
			return string.Format("{0}: {1}", Player?.Nickname, StatPageItem.Content?.GetType().Name);
		}

		/// <summary> Handle clicked mouse button for a statistics popup </summary>
		private void MouseLeftButtonDownForStatisticsPopup(object sender, MouseButtonEventArgs e)
		{
			if (ConfigHudGeneral.I.DisablePopups || Context.IsStatisticsProhibited)
			{
				return;
			}

			StatisticsViewContext statisticsViewContext = new StatisticsViewContext();
			statisticsViewContext.IsRestrictionsApplied = Context.IsRestrictionsApplied;
			statisticsViewContext.IsPreflopChartsRestricted = Context.IsPreflopChartsRestricted;
			statisticsViewContext.IsTableStatsMode = Context.IsTableStatsMode;
			statisticsViewContext.IsAnonimousTable = Context.IsAnonimousTable;
			statisticsViewContext.IsLive = Context.IsLive;
			// The popup gets table-wide data only in table stats mode.
			statisticsViewContext.TablePsd = (Context.IsTableStatsMode ? Data.Psd : null);
			statisticsViewContext.HeroId = Context.HeroId;
			StatisticsViewContext context = statisticsViewContext;
			StatisticsPopupService.ShowMainPopup(PlayerAliasKey, Data.GameTypeOption, context, null, null, false);
		}

		/// <summary> Called when item was moved in another HUD/position (updates locations) </summary>
		/// <param name="args">Item move event arguments</param>
		private void OnStatPageItemMovedInHud(StatPageItemMovedInHudEventArgs args)
		{
			// Move events that arrive before the view is built are dropped.
			if (RootView != null)
			{
				OnStatPageItemMovedInHud(args, RootView);
			}
		}
	}
}
