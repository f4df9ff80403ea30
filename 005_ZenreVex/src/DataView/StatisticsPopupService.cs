/*
 * Opens the main statistics popup window for a player alias. ShowMainPopup works out the
 * statistics data, notes, game type and popup profile, marks the context as a main popup and adds
 * any missing event aggregators. It then either brings forward an open popup for the same alias or
 * closes the other unpinned main popups before opening a new one. ReopenMainPopup builds a changed
 * copy of an open popup's context, closes that window and opens a new one at the old position.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
  /// <summary>
  /// managing stastic popups
  /// </summary>
  public class StatisticsPopupService
  {
    private static readonly AliasPsdCache aliasPsdCache = Workflow.Get<AliasPsdCache>();
    private static readonly TablesPsdCache tablesPsdCache = Workflow.Get<TablesPsdCache>();
    private static readonly PlayerNotesProvider playerNotesProvider = Workflow.Get<PlayerNotesProvider>();
    private static readonly IProfileForGametypeProvider profileProvider = Workflow.Get<IProfileForGametypeProvider>();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ShowPopupEditorPreview()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ReopenMainPopup(MainPopupViewModel mainPopupViewModel, GameTypeOption gameType, int profileId, bool isHerosStatisticsMode = false)
	{
		// Works on a clone, so setting the profile and hero mode leaves the view model's own
		// context unchanged.
		StatisticsViewContext statisticsViewContext = mainPopupViewModel.Context.Clone();
		statisticsViewContext.PopupProfile = profileId.GetEntity<PopupProfile>();
		statisticsViewContext.IsHerosStatisticsMode = isHerosStatisticsMode;
		// Finds the open main popup whose alias key matches the view model's data.
		Window window2 = AppWindowsHelper.FindWindow(new Func<Window, bool>(x => PopupHelper.GetIsMainPopup(x) && PopupHelper.GetPlayerAliasKey(x).Equals((object)mainPopupViewModel.Data.PlayerAliasKey)));
		// The position is saved before Close so the new window can take the old one's place.
		Point point = new Point(window2.Left, window2.Top);
		window2.Close();
		Window window = ShowMainPopup(mainPopupViewModel.PlayerAliasKey, gameType, statisticsViewContext, null, null);
		// A saved position of (0,0) counts as unset, so in that case the new window keeps the
		// position it opened with.
		if (window == null || point.Equals(default(Point)))
		{
			return;
		}
		window.Left = point.X;
		window.Top = point.Y;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Window ShowMainPopup(string nickname, Rooms room, GameTypeOption gameType, StatisticsViewContext context, Hand currentHand = null, PlayerStatisticsData psd = null, bool closeOtherPopupOnPlayer = false)
	{
		return ShowMainPopup(PlayerAliasKeyExtensions.ToPlayerAliasKey(nickname, room), gameType, context, currentHand, psd, closeOtherPopupOnPlayer);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Window ShowMainPopup(PlayerAliasKey playerAliasKey, GameTypeOption gameType, StatisticsViewContext context, Hand currentHand = null, PlayerStatisticsData psd = null, bool closeOtherPopupOnPlayer = false)
	{
		// A default alias key shows a dialog and opens no window.
		if (playerAliasKey.IsDefault())
		{
			Workflow.Get<IMessageDialogService>().ShowOkDialog("Undefined player");
			return null;
		}
		if (psd == null)
		{
			// In table stats mode the statistics come from context.TablePsd, or from an empty
			// record built for the single player; with neither available it throws. Outside that
			// mode the PSD cache supplies them.
			if (context.IsTableStatsMode)
			{
				if (context.TablePsd == null && playerAliasKey.SinglePlayer.IsDefault())
				{
					throw new InvalidOperationException("Undefined player for showing stats for alias in table stats mode");
				}
				psd = context.TablePsd ?? new PlayerStatisticsData
				{
					Player = playerAliasKey.SinglePlayer
				};
			}
			else
			{
				psd = PsdCacheHelper.GetPsd(playerAliasKey);
			}
		}
		PlayerNotes notes = PlayerAliasNotesProvider.GetNotes(playerAliasKey);
		// Fallback order: the given game type, then the PSD's major game type, then the first
		// configured one, then a new default option.
		GameTypeOption gameTypeOption = gameType ?? ConfigGameTypes.I.FindGameType(psd.GetMajorGameTypeId()) ?? ConfigGameTypes.I.FirstGameType ?? new GameTypeOption();
		context.IsMainPopup = true;
		context.IsAssignedPopup = false;
		context.IsStatsPopup = false;
		if (context.PopupProfile == null)
		{
			context.PopupProfile = gameTypeOption.PopupProfile;
		}
		// Without a profile from the context or the game type, it logs a warning and uses the
		// first stored profile; if none is stored, no popup opens.
		if (context.PopupProfile == null)
		{
			LogSessions.Main.LogWarning("StatosticsPopupService.ShowMainPopup: No PopupProfile for gametype = " + gameTypeOption);
			context.PopupProfile = Workflow.Get<Repository<PopupProfile>>().ListObjects.FirstOrDefault();
			if (context.PopupProfile == null)
			{
				return null;
			}
		}
		// Only missing aggregators are created, so ones already on the context are kept.
		context.FilterStatDataEventAggregator = (context.FilterStatDataEventAggregator ?? new FiltersDataChangedEventAggregator());
		context.DisplayDataEventAggregator = (context.DisplayDataEventAggregator ?? new DisplayDataChangedEventAggregator());
		context.BadgeActivatedEventAggregator = (context.BadgeActivatedEventAggregator ?? new PlayerBadgeActivatedEventAggregator());
		context.BadgeDeactivatedEventAggregator = (context.BadgeDeactivatedEventAggregator ?? new PlayerBadgeDeactivatedEventAggregator());
		context.ExpressionEventAggregator = (context.ExpressionEventAggregator ?? new ExpressionStatChangedEventAggregator());
		// Scans for main popups. The first one with the same alias is activated and returned,
		// unless closeOtherPopupOnPlayer is set. Any other main popup reached before that point is
		// closed unless pinned, and so is a same-alias popup when closing is forced.
		foreach (Window window in Application.Current.Windows)
		{
			if (PopupHelper.GetIsMainPopup(window))
			{
				PlayerAliasKey windowAliasKey = PopupHelper.GetPlayerAliasKey(window);
				if (windowAliasKey.Equals((object)playerAliasKey) && !closeOtherPopupOnPlayer)
				{
					window.Activate();
					return window;
				}
				PinableWindowHelper.CloseIfNotPinned(window);
			}
		}
		// In hero mode the hand count and game type data come from the hero-specific queries for
		// context.HeroId, otherwise from the general ones.
		return ManualPopupHelper.OpenMainPopup(new StatisticsViewData
		{
			CurrentHand = currentHand,
			GameTypeOption = gameTypeOption,
			Psd = psd,
			PlayerAliasKey = playerAliasKey,
			HandsCount = (context.IsHerosStatisticsMode ? psd.GetHerosHandsCount(gameTypeOption.Id, context.HeroId) : psd.GetHandsCount(gameTypeOption.Id)),
			GameTypeStatData = (context.IsHerosStatisticsMode ? psd.GetHerosGameTypeDataFull(gameTypeOption.Id, context.HeroId) : psd.GetGameTypeDataFull(gameTypeOption.Id)),
			PlayerNotes = notes,
			FilterIdsWithNotes = notes.GetFilterIdsWithNotes()
		}, context, context.PopupProfile, 0);
	}
  }
}
