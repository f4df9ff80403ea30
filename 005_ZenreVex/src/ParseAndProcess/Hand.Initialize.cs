/*
 * Builds a poker hand from a parse result and declares the hand's state properties, which carry
 * Initial, Dynamic or Final tags. Initialize copies identity fields first, then stakes and table
 * flags unless KeepsSettingsOnInitialize() says to keep them. It then builds the run-it-twice
 * board, tournament info, player and street lists, and the hero reference. Omaha is forced to pot
 * limit last. IsSpinNGo, HasRake and PokerGame are computed on each read from those stored fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using DynamicAttribute = ZenreVex.Common.DynamicAttribute;
using Common;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Hud;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
	public partial class Hand
	{
		private void Initialize(HandParseResult r)
		{
			this.Room = r.Room;
			this.HH = r.Hh;
			// A hand with no parsed date is stamped with the local time at which it is
			// initialized.
			this.DatePlayed = r.DatePlayed ?? DateTime.Now;
			this.GameNumber = r.GameNumber;
			this.InitCollections();
			// When KeepsSettingsOnInitialize() is true, none of the stakes, flags or table fields
			// below are copied, and the run-it-twice board is still built.
			bool skipSettings = this.KeepsSettingsOnInitialize();
			if (!skipSettings)
			{
				this.SBAmount = r.SBAmount ?? 0.0;
				this.BBAmount = r.BBAmount ?? 0.0;
				this.Straddle = r.Straddle ?? 0.0;
				this.BigBetAmount = r.BigBetAmount;
				this.SmallBetAmount = r.SmallBetAmount;
				this.Ante = r.Ante ?? 0.0;
				// Tournaments always use Chips. Otherwise the parsed currency is used unless it is
				// missing or Undefined, in which case Dollar is used. For example, IsTourney null
				// with Currency null gives Dollar.
				this.Currency = ((r.IsTourney != true) ? ((r.Currency.HasValue && (r.Currency.Value != Currencies.Undefined)) ? r.Currency.Value : Currencies.Dollar) : Currencies.Chips);
				// The table size is estimated only when the parser did not supply one.
				this.TableSize = r.TableSize ?? this.EstimateTableSize(r);
				this.TableName = r.TableName;
				this.Heroname = r.HeroName;
				this.IsTourney = r.IsTourney ?? false;
				this.IsOmaha = r.IsOmaha ?? false;
				this.IsLimit = r.IsLimit ?? false;
				this.IsZoom = r.IsZoom ?? false;
				this.IsCap = r.IsCap ?? false;
				this.IsPotLimit = r.IsPotLimit ?? false;
				this.ButtonSeatNmb = r.ButtonSeatNmb ?? 0;
				this.IsAnonimousTable = r.IsAnonimousTable ?? false;
				this.ContainsRunItTwice = r.ContainsRunItTwice ?? false;
			}
			// When settings are skipped, ContainsRunItTwice is not read from r here. The board is
			// built anyway, from whatever run-it-twice data r holds.
			if (skipSettings || this.ContainsRunItTwice)
			{
				this.RunItTwiceBoard = new RunItTwiceBoard(r.RunItTwiceFirstBoard, r.RunItTwiceSecondBoard, r.RunItTwiceStreet);
			}
			// Takes the raw parsed table size, which may be null, not the estimated TableSize set
			// above.
			this.TournamentInfo = HandTournamentInfo.FromParsedData(r.TournamentInfo, r.TableSize);
			this.TableNumber = r.TableNumber;
			// The cap is 20 big blinds: a BBAmount of 0.5 gives 10.0. It is set whether or not
			// IsCap is true, and it uses the existing BBAmount when settings were skipped.
			this.CapAmount = this.BBAmount * 20.0;
			this.Players = r.PlayersParseData.ToList((PlayerParsedData a) => new PlayerInHand(a));
			this.StreetDatas = r.StreetsParseData.ToList((StreetParsedData a) => new StreetData(a));
			this.HasHero = r.HeroName != null;
			// Heroname is set again here so it follows r even when the settings block was skipped.
			this.Heroname = r.HeroName;
			if (this.HasHero)
			{
				// Enumerable.First throws if no player has the hero's name, so the hero must be
				// among the parsed players.
				this.HeroPlayer = this.Players.First((PlayerInHand a) => a.Name == this.Heroname);
			}
			this.Converter = r.Converter;
			this.HhFormatRoom = r.HhFormatRoom;
			// Runs after the copy, so Omaha overrides a parsed IsPotLimit of false, even when
			// settings were skipped.
			if (this.IsOmaha)
			{
				this.IsPotLimit = true;
			}
		}

		[Dynamic]
		public Streets LastStreet { get; set; }

		[Dynamic]
		public Streets? LastStreetWithAction { get; set; }

		[Initial]
		public double M { get; set; }

		[Converter(typeof(ListLogConverter))]
		[Initial]
		public List<PlayerInHand> Players { get; set; }

		[Initial]
		public double SBAmount { get; set; }

		[LogIgnore]
		public List<StreetData> StreetDatas { get; set; }

		[Initial]
		public IntPtr TableHwnd { get; set; }

		[Initial]
		public string TableName { get; set; }

		[Initial]
		public int TableSize { get; set; }

		[Initial]
		public string TableTitle { get; set; }

		[Dynamic]
		public bool SomebodyDidVip { get; set; }

		[Dynamic]
		public bool IsInInitialState { get; set; }

		public bool IsStartupDynamicHand { get; set; }

		[Final]
		public int EstimatedPlayersCountInNextHand { get; set; }

		[Initial]
		public bool SomebodyPostedBbOutOfQueue { get; set; }

		[Initial]
		public PlayerInHand PlayerOnBB { get; set; }

		[Initial]
		public PlayerInHand PlayerOnStraddle { get; set; }

		[Initial]
		public bool IsFishOnBb { get; set; }

		[Initial]
		public bool IsFishOnSb { get; set; }

		[Initial]
		public PlayerInHand HeroPlayerByConfig { get; set; }

		[Dynamic]
		public int PlayersLeftCount { get; set; }

		[Initial]
		public PlayerInHand HeroPlayerSitOuted { get; set; }

		[Initial]
		public SideSoftware SideSoftware { get; set; }

		[Initial]
		public PlayerInHand FirstPlayerToAct { get; set; }

		public bool IsSpinNGo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// True only for a three-seat PokerStars tournament table.
				return Room == Rooms.PokerStars && TableSize == 3 && IsTourney;
			}
		}

		[Final]
		public bool HasAllinComparison { get; set; }

		[Final]
		public double Rake { get; set; }

		[Final]
		public bool ContainsRunItTwice { get; set; }

		[Final]
		public RunItTwiceBoard RunItTwiceBoard { get; set; }

		[Final]
		public HandTournamentInfo TournamentInfo { get; set; }

		[Initial]
		public int? TableNumber { get; set; }

		public DynamicMessagesSequence DynamicMessage { get; set; }

		[Dynamic]
		public Positions? PositionOfFirstRaiser { get; set; }

		public bool IsProcessed { get; set; }

		[Initial]
		public bool IsAnonimousTable { get; set; }

		[Initial]
		public HhConverters? Converter { get; set; }

		[Initial]
		public Rooms HhFormatRoom { get; set; }

		public bool IsAutoAllinAfterBlinds { get; set; }

		public bool HasRake
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Tournaments and PokerMaster hands report no rake.
				return !IsTourney && Room != Rooms.PokerMaster;
			}
		}

		public PokerGames PokerGame
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Every game that is not Texas Hold'em is reported as Omaha.
				if (!IsTexasHoldem)
				{
					return PokerGames.Omaha;
				}
				return PokerGames.TexasHoldem;
			}
		}
	}
}
