/*
 * Holds the HUD's shared types. HudUserDelta records how far a dragged HUD element sits from the
 * centre of its seat, and HudDeltaParams is the key used to look those offsets up.
 * ReplayerHudController drives the HUD of a replayer window: it listens to the replayer's
 * hand-change and hand-state events, builds HUD data from the hand replayed up to the current
 * action, and passes that data to its own TableHudManager. Its handlers all take LockObject, so
 * hand starts, state changes and hand switches run one at a time. The Prism events announce moved
 * elements and newly received dynamic hands.
 */
using System;
using System.Linq;
using System.Windows;
using System.Threading.Tasks;
using Gurock.SmartInspect;
using ZenreVex.Config;
using ZenreVex.Common;
using ZenreVex.Replayer;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Common;

namespace ZenreVex.Hud
{
	/// <summary>
	///     Delta from center of seat, which must be preserved after resizing or rotating.
	/// </summary>
	public class HudUserDelta
	{
		public Rooms Room;
		public GameType GameType;
		public int TableSize;
		public int SeatNmb;
		public Point Delta;
		public Guid ElementGuid;
		public bool IsReplayer;
		public bool IsShownCards;

		/// <summary>
		/// Matches this stored delta against lookup keys on room, table size, game type, seat,
		/// element and showdown flag. A game type matches when both sides are the same reference,
		/// or when both are non-null and Equals holds. The replayer flag is then handled by the
		/// config setting below.
		/// </summary>
		public bool Hits(HudDeltaParams pars)
		{
			bool hit = Room == pars.Room && TableSize == pars.TableSize && (GameType == pars.GameType || GameType != null && pars.GameType != null && GameType.Equals(pars.GameType)) && SeatNmb == pars.SeatNmb && ElementGuid == pars.ElementGuid && IsShownCards == pars.IsShownCards;
			
			// With synchronization on, only deltas saved from a real table match, whatever
			// pars.IsReplayer is, so the replayer reuses the live table's offsets. For example, a
			// delta with IsReplayer false matches pars with IsReplayer true. With synchronization
			// off the two flags must be equal, so the same pair gives false.
			if (ConfigReplayer.I.SynscronizeHUDWithRealGame)
				//Need to repeat move on synscronized hud
				return hit && !IsReplayer;

			if(hit)
				return IsReplayer == pars.IsReplayer;

			return false;
		}
	}

	/// <summary>
	/// Lookup key for a HudUserDelta. The constructor stores nameOffset in SeatNmb and
	/// statPageItemId in ElementGuid.
	/// </summary>
	public struct HudDeltaParams
	{
		public Rooms Room;
		public int TableSize;
		public GameType GameType;
		public int SeatNmb;
		public Guid ElementGuid;
		public bool IsReplayer;
		public bool IsShownCards;  
        
		public HudDeltaParams(Rooms room, int tableSize, GameType gameType, int nameOffset, Guid statPageItemId, bool isReplayer, bool isShowdownBoard = false)
		{
			Room = room;
			TableSize = tableSize;
			GameType = gameType;
			SeatNmb = nameOffset;
			ElementGuid = statPageItemId;
			IsReplayer = isReplayer;
			IsShownCards = isShowdownBoard;
		}

		/// <summary>
		/// Compares every field except IsReplayer, with GameType compared by the == operator.
		/// </summary>
		public bool EqualsIgnoringIsReplayer(HudDeltaParams other)
		{
			return Room == other.Room && TableSize == other.TableSize && GameType == other.GameType &&
					  SeatNmb == other.SeatNmb && ElementGuid == other.ElementGuid && IsShownCards == other.IsShownCards;
		}
	}

	/// <summary>
	/// Created per replayer each
	/// </summary>
	public class ReplayerHudController: IDisposable
	{
		private ReplayerViewModel _replayerViewModel;
		private readonly IntPtr _tableHwnd;
		private readonly TableHudManager _tableHudManager;
		public IRegHelper IRegHelper;
		public IProfileForGametypeProvider ProfileForGametypeProvider;
		public IActionHitsStatRanges ActionHitsStatRanges;
		private readonly SessionAdvanced _sessionAdvanced;
		/// <summary>
		/// Localized replayer title, written into each processed hand's TableName.
		/// </summary>
		private readonly string Name = global::Common.Localization.Resources.Replayer;

		/// <summary>
		/// The HUD of a replayer window. hudProfile null takes the profile of each hand's game
		/// type. The HUD follows the replayer's hand and the state of that hand.
		/// </summary>
		public ReplayerHudController(IntPtr tableHwnd, ReplayerViewModel replayerViewModel, HudProfile hudProfile)
		{
			_tableHwnd = tableHwnd;
			_replayerViewModel = replayerViewModel;
			HudProfile = hudProfile;
			IRegHelper = global::Common.Workflow.Get<IRegHelper>();
			ProfileForGametypeProvider = global::Common.Workflow.Get<IProfileForGametypeProvider>();
			ActionHitsStatRanges = new ActionHitsRanges();
			_sessionAdvanced = LogSessions.Replayer;
			// One TableHudManager per controller, built for an unknown room. It receives every HUD
			// create and update and is released in Dispose.
			_tableHudManager = new TableHudManager(tableHwnd, Rooms.Unknown, true);

			// A hand already loaded when the controller is built is subscribed here. This sets
			// _replayerHandViewModel, so the checks in OnHandStateChanged pass without waiting for
			// a hand change.
			if (replayerViewModel != null)
			{
				replayerViewModel.CurrentHandChanged += OnReplayerHandChanged;
				if (replayerViewModel.CurrentHand != null)
				{
					_replayerHandViewModel = replayerViewModel.CurrentHand;
					_replayerHandViewModel.HandStateChanged += OnHandStateChanged;
				}
			}
		}

		/// <summary>
		/// Taken by every handler. C# locks are re-entrant, so OnReplayerHandChanged and the
		/// private state handler can call the public methods while already holding it.
		/// </summary>
		public object LockObject = new object();

		public ReplayerViewModel ReplayerViewModel
		{
			get { return _replayerViewModel; }
			set
			{
				_replayerViewModel = value;
			}
		}

		public HudProfile HudProfile;
		public bool IsEditorsPreview;

		public void OnHandStarted(ParseAndProcess.Hand hand, string nicknameOnPrefferedSeat)
		{
			lock (LockObject)
			{
				LogSessions.Replayer.EnterMethod(string.Format("ReplayerHudController.OnHandStarted, gameNumber = {0}, nicknameOnPrefferedSeat={1}", hand.GameNumber, nicknameOnPrefferedSeat));
				try
				{
					// Works on the hand reset to its initial state, marked dynamic and tagged with
					// the replayer name and window handle. When no preferred nickname is given,
					// the hero's seat is used.
					hand = HandHelper.GetHandInInitialStateProcessed(hand);
					hand.TableName = Name;
					hand.TableHwnd = _tableHwnd;
					hand.IsDynamic = true;
					var hudData = HudDataHelper.GetHudDataOnHandStart(
						hand, HandSources.Replayer,
						hand.FindPlayer(nicknameOnPrefferedSeat ?? hand.Heroname),
						_sessionAdvanced, null, HudProfile, ReplayerViewModel);

					if (hudData != null)
					{
						hudData.IsEditorsPreview = IsEditorsPreview;
						hudData.TableHudManager = _tableHudManager;

						// Creation or update runs on a pool task, so the lock only covers building
						// hudData. The first hand creates the HUD and later hands update it.
						if (_tableHudManager.IsHudCreated)
						{
							Task.Factory.StartNew(() => _tableHudManager.UpdateHudForNewHand(hudData));
						}
						else
						{
							Task.Factory.StartNew(() => _tableHudManager.CreateHud(hudData));
						}

						_sessionAdvanced.LogInt("hudData.HudProfile.DisplayFiltersProxies.Count", hudData.HudPopupProxy.DisplayFiltersProxies != null ? hudData.HudPopupProxy.DisplayFiltersProxies.Count : 0);
					}
					else
					{
						_sessionAdvanced.LogErrorUnqiue("HudData is null");
					}
				}
				catch (Exception e)
				{
					_sessionAdvanced.LogExceptionUnique("ReplayerHudController.OnHandStarted", e);
				}
				LogSessions.Replayer.LeaveMethod("ReplayerHudController.OnHandStarted");
			}
		}

		public void OnHandStateChanged(ParseAndProcess.Hand hand, ActionInHand lastAction, Streets lastStreet, string nicknameOnPrefferedSeat = null)
		{
			lock (LockObject)
			{
				LogSessions.Replayer.EnterMethod(string.Format("OnHandStateChanged, lastAction={0}, lastStreet = {1}", lastAction, lastStreet));
                try
				{
					// Both checks throw into the catch below, so a state change for a hand that
					// was never started is logged and dropped.
					if (_replayerHandViewModel == null)
						throw new InvalidOperationException("OnHandStateChanged called but _currentReplayerHandViewModel is null");
					if (_replayerHandViewModel.Hand != hand)
						throw new InvalidOperationException(
							"OnHandStateChanged called before OnHandStarted called for the given hand");

					// A null lastAction means the starting position. Otherwise the hand is
					// processed up to that action's index in the full action list on lastStreet;
					// for example, the third action gives index 2.
					var processedHand = lastAction == null
						? HandHelper.GetHandInInitialStateProcessed(hand)
						: HandHelper.GetPartialHandProcessed(hand, hand.GetAllActions().ToList().IndexOf(lastAction), lastStreet);

					processedHand.TableName = Name;
					processedHand.TableHwnd = _tableHwnd;
					processedHand.IsDynamic = true;

					var hudData = HudDataHelper.GetHudDataOnActionInHand(
						processedHand, HandSources.Replayer,
						processedHand.FindPlayer(nicknameOnPrefferedSeat ?? hand.Heroname),
						_sessionAdvanced, null, HudProfile, ReplayerViewModel);

					if (hudData != null)
					{
						hudData.IsEditorsPreview = IsEditorsPreview;
						hudData.TableHudManager = _tableHudManager;
					}
					// hudData reaches the manager even when null, unlike in OnHandStarted.
					_tableHudManager.UpdateHudForHand(hudData);
				}
				catch (Exception e)
				{
                    _sessionAdvanced.LogExceptionUnique("in ReplayerHudController.OnHandStateChanged", e);
				}
				LogSessions.Replayer.LeaveMethod("OnHandStateChanged");
			}
		}

        /// <summary>
        /// The hand view model whose HandStateChanged is currently subscribed; at most one at a
        /// time.
        /// </summary>
        private ReplayerHandViewModel _replayerHandViewModel;

		private void OnReplayerHandChanged(ReplayerHandViewModel c)
		{
			lock (LockObject)
			{
				LogSessions.Replayer.EnterMethod(string.Format("OnReplayerHandChanged, .CurrentHandState.IsFirstState = {0}, .Hand.GameNumber = {1}", c.CurrentHandState.IsFirstState, c.Hand.GameNumber));
				try
				{
					if (!c.CurrentHandState.IsFirstState)
						c.OnReset();//needed sometimes at start to remove antes from 0 seat
					OnHandStarted(c.Hand, c.NicknameOnPrefferedSeat);
					// The state subscription moves from the previous hand to c only after the HUD
					// has been started for c, so later state changes pass the hand check.
					if (_replayerHandViewModel != null)
						_replayerHandViewModel.HandStateChanged -= OnHandStateChanged;
					_replayerHandViewModel = c;
					_replayerHandViewModel.HandStateChanged += OnHandStateChanged;
				}
				catch (Exception e)
				{
					LogSessions.Replayer.LogExceptionUnique("in ReplayerHudController.OnReplayingHandChanged", e);
				}
				LogSessions.Replayer.LeaveMethod("OnReplayerHandChanged");
			}
		}

		private void OnHandStateChanged(ReplayerHandViewModel ha, ReplayerHandStateChangedEventArgs arg)
		{
			lock (LockObject)
			{
				// The final state is skipped, so the HUD keeps the last non-final state. No
				// nickname is passed here, so the hero's seat is used.
				if (arg.NewState.IsFinalState) return;
				OnHandStateChanged(ha.Hand, arg.NewState.LastActionInHand, arg.NewState.Street);
			}
		}

        #region IDisposable

        public void Dispose ()
        {
			_tableHudManager?.Dispose();
		}

		#endregion
	}

	#region Events

	/// <summary>
	/// Prism events published with the offset by which a stat element, the HUD menu or a showdown
	/// view was dragged.
	/// </summary>
	public class StatPageItemMovedInHud : Microsoft.Practices.Prism.Events.CompositePresentationEvent<StatPageItemMovedInHudEventArgs>
	{
		
	}

	public class HudMenuMoved : Microsoft.Practices.Prism.Events.CompositePresentationEvent<HudMenuMovedEventArgs>
	{

	}

	public class ShowdownSeatViewMoved : Microsoft.Practices.Prism.Events.CompositePresentationEvent<ShowdownSeatViewMovedEventArgs>
	{

	}

	public class ShowdownBoardViewMoved : Microsoft.Practices.Prism.Events.CompositePresentationEvent<ShowdownBoardViewMovedEventArgs>
	{

	}

	public class DynamicNewHandReceived : Microsoft.Practices.Prism.Events.CompositePresentationEvent<DynamicHandData>
	{

	}

	#endregion

	#region EventArgs

	/// <summary>
	/// Each payload pairs the logical view that moved with its Delta.
	/// </summary>
	public class StatPageItemMovedInHudEventArgs
	{
		public DataView.StatPageItemViewLogical StatPageItemViewLogical;
		public Point Delta;
	}

	public class HudMenuMovedEventArgs
	{
		public HudMenuLogical HudMenuLogical;
		public Point Delta;
	}

	public class ShowdownSeatViewMovedEventArgs
	{
		public Controls.ShowdownHudSeatViewLogical ViewLogical;
		public Point Delta;
	}

	public class ShowdownBoardViewMovedEventArgs
	{
		public Controls.ShowdownHudBoardViewLogical ViewLogical;
		public Point Delta;
	}

	/// <summary>
	/// Identifies a dynamic hand by game number, room and table window, together with its side
	/// software value.
	/// </summary>
	public class DynamicHandData
	{
		public DynamicHandData(long gameNumber, Rooms room, IntPtr tableHwnd, SideSoftware sideSoftware)
		{
			GameNumber = gameNumber;
			Room = room;
			TableHwnd = tableHwnd;
			SideSoftware = sideSoftware;
		}

		public long GameNumber;
		public Rooms Room;
		public IntPtr TableHwnd;
		private SideSoftware _sideSoftware;
		public SideSoftware SideSoftware
		{
			get
			{
				return _sideSoftware;
			}
			set
			{
				_sideSoftware = value;
			}
		}
	}

	#endregion
}
