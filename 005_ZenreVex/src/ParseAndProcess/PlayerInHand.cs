/*
 * Holds one player's state within a single poker hand. It is built from parsed hand-history data
 * or from live seat info, and other code fills it in over the hand through its settable members.
 * Most members carry an Initial, Dynamic or Final attribute, and the three filtered logging
 * methods pass one of those attribute types, so the tag on a new member decides which of those
 * logs it belongs to. FillBlinds turns the posting flags and the starting stack into posted
 * amounts, and it marks the player all-in preflop when the stack falls short. Derived flags such
 * as IsXPercenter and IsAllin read state that FillBlinds or other code must already have set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using DynamicAttribute = ZenreVex.Common.DynamicAttribute;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using CalsaLiaLive;

namespace ZenreVex.ParseAndProcess
{
    public partial class PlayerInHand : IEquatable<string>
    {
        /// <summary>
        /// Pass null for an empty player; parsed data fill the seat, stack, cards, blinds posted
        /// and results read from the hand history.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerInHand(PlayerParsedData data)
        {
            // A null argument leaves every member at its type default; both static factories rely
            // on this to create an empty instance and then fill it with an object initializer.
            if (data == null)
                return;

            Nickname = data.Nickname;
            InitialStacksize = data.Stacksize;
            SeatNmb = data.SeatNmb;
            PocketCards = data.PocketCards;
            IsHero = data.IsHero;
            // Nullable parsed values fall back to 0 or false, so a missing value reads the same as
            // an explicit zero or "no".
            ReturnedBet = data.ReturnedBet ?? 0;
            IsSittingOut = data.IsSittingOut ?? false;
            PostedSmallBlindFirst = data.PostedSmallBlind ?? false;
            PostedBigBlindFirst = data.PostedBigBlind ?? false;
            PostedBigBlindOutOfQueue = data.PostedBigBlindOutOfQueue ?? false;
            PostedSmallBlindOutOfQueue = data.PostedSmallBlindOutOfQueue ?? false;
            PostedStraddle = data.PostedStraddle;
            PotWonAtSd = data.PotWonAtSd ?? 0;
            TournamentInfo = PlayerHandTournamentInfo.FromParsedData(data.TournamentInfo);
            AmountWonInHand = data.AmountWon ?? 0;
        }

        public string Name => Nickname;

        /// <summary>
        /// These position checks read Position, which neither the constructor nor the factories
        /// assign, so they mean nothing until other code sets it.
        /// </summary>
        public bool IsSmallBlind => Position == Positions.SB;

        public bool IsBigBlind => Position == Positions.BB;

        public bool IsStraddle => Position == Positions.Straddle;

        /// <summary>
        /// The user's own player is the hero of the hand.
        /// </summary>
        public bool IsUser => IsHero;

        /// <summary>
        /// Went to showdown and ended the hand with less than it started with.
        /// </summary>
        public bool IsLooser => WentToSd && !IsWinner;

        /// <summary>
        /// Dead blind money this player posted out of queue.
        /// </summary>
        public double PostedBlindAmount { get; set; }

        /// <summary>
        /// A player whose share of the pot is decided by equity: all-in, at showdown, with known
        /// cards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsXPercenter()
        {
            // All three conditions must hold: the player reached showdown, an all-in street was
            // recorded on any street, and pocket cards are present. A player who folded, was never
            // all-in, or whose cards stayed hidden returns false.
            return WentToSd && AllinStreet != null && IsCardsKnown;
        }

        [Initial]
        public string Nickname { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NicknameRoom ToNicknameRoom(Rooms room)
        {
            // Builds a new NicknameRoom on each call, pairing this nickname with the room passed
            // in; the player itself does not store a room.
            NicknameRoom nicknameRoom = new NicknameRoom();
            nicknameRoom.Nickname = this.Nickname;
            nicknameRoom.Room = room;
            return nicknameRoom;
        }

        /// <summary>
        /// This flag is raised when hero really saw card of someone (not prediction)
        /// </summary>
        [Initial]
        public bool IsCardsKnown
        {
            // Only tests that PocketCards is non-null, so any cards object of any game type counts
            // as known.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return PocketCards != null; }
        }

        [Final]
        public bool WentToSd { get; set; }

        [Initial]
        public IPocketCards PocketCards { get; set; }

        public PocketCardsHoldem PocketCardsHoldem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // With no cards the result is null, not an error. Cards of any other IPocketCards
                // type throw InvalidOperationException, so code handling other games must check
                // the card type before using this property.
                if (PocketCards == null)
                    return null;
                else if (PocketCards is PocketCardsHoldem)
                    return (PocketCardsHoldem) PocketCards;
                else
                    throw new InvalidOperationException("Can't get pocket holdem cards from the omaha player");
            }
        }

        /// <summary>
        /// Stack amounts are in the same money units as the blind and ante values that FillBlinds
        /// compares them against; none of the InBB, InM or effective variants is computed in this
        /// class.
        /// </summary>
        [Initial]
        public double InitialStacksize { get; set; }
        [Initial]
        public double InitialStacksizeInBB { get; set; }
        [Initial]
        public double InitialStacksizeInM { get; set; }
        [Initial]
        public double EffInitialStacksize { get; set; }
        [Initial]
        public double EffInitialStacksizeInBB { get; set; }
        [Initial]
        public double EffInitialStacksizeInM { get; set; }
        /// <summary>
        /// Use this to count EV's
        /// </summary>
        [Initial]
        public double StacksizeOnHandsEnd { get; set; }
        [Initial]
        public double EffInitialStackVsHero { get; set; }
        [Initial]
        public double EffInitialStackVsHeroInBB { get; set; }
        [Initial]
        public double EffInitialStackVsHeroInM { get; set; }
        [Initial]
        public double EffStackAmongNextPlayers { get; set; }
        [Initial]
        public double EffStackAmongNextPlayersInBB { get; set; }
        [Initial]
        public double EffStackAmongNextPlayersInM { get; set; }
        [Final]
        public Positions EstimatedPositionInNextHand { get; set; }
        
        /// <summary>
        /// Has no state attribute, so none of the three attribute-filtered logs selects it.
        /// </summary>
        public double StacksizeDynamic { get; set; }

        [Dynamic]
        public double StacksizeInBBDynamic;
        
        [Dynamic]
        public double EffStacksizeInBBDynamic;
        [Dynamic]
        public double? EffStacksizeVsHeroInBBDynamic;

        [Dynamic]
        public double UncalledBet { get; set; }

        [Dynamic]
        public bool DidVpip { get; set; }
        [Dynamic]
        public bool FoldedBeforeShowdown { get; set; }

        [Initial] public Positions Position { get; set; }

        [Initial]
        public int SeatNmb { get; set; }

        [Initial]
        public int PositionIndex { get; set; }

        [Initial]
        public int PreflopCardsNmb { get; set; }

        [Dynamic]
        public Streets LastActionStreet { get; set; }

        [Dynamic]
        public Streets LastSeenStreet { get; set; }

        /// <summary>
        /// Keyed by street. GetActionStamp reads it without a null check, so it must be assigned
        /// before that call.
        /// </summary>
        [Dynamic]
        public Dictionary<Streets, string> ActionStamps { get; set; }

        [Final] public bool IsWinner { get; set; }
        [Initial]
        public bool IsHero { get; set; }
        [Initial]
        public bool IsInPositionToHeroInNextHand { get; set; }
        [Final]
        public bool IsInPosistionToHeroPreflopNextHand { get; set; }
        /// <summary>
        /// Reg menas is player from whom hero can learn. Usually: not fish and not donator
        /// </summary>
        [Initial]
        public bool IsReg { get; set; }
        [Dynamic]
        public bool SawFlop { get; set; }
        [Dynamic]
        public int BetRaiseCount { get; set; }
        [Dynamic]
        public int CallCount { get; set; }
        [Dynamic]
        public int CallFoldCount { get; set; }
        [Initial]
        public bool IsInPositionToHero { get; set; }
        [Initial]
        public bool IsInPosistionToHeroPreflop { get; set; }
        /// <summary>
        /// Is sitting out true, if player is disconnected or closed table for a while
        /// </summary>
        [Initial]
        public bool IsSittingOut { get; set; }

        [Initial]
        public bool PostedBigBlindFirst { get; set; }
        [Initial]
        public bool PostedSmallBlindFirst { get; set; }
        [Initial]
        public bool PostedBigBlindOutOfQueue { get; set; }
        [Initial]
        public bool PostedSmallBlindOutOfQueue { get; set; }
        [Initial]
        public double PostedBigBlindAmount { get; set; }
        [Initial]
        public double PostedSmallBlindAmount { get; set; }
        [Initial]
        public double PostedAnteAmount { get; set; }
        [Final]
        public double ReturnedBet { get; set; }
        
        [Final]
        public double EstimatedInitialStackInNextHand { get; set; }
        [Final]
        public double EstimatedInitialStackInNextHandInBB { get; set; }
        [Final]
        public double EstimatedInitialStackInNextHandInM { get; set; }
        [Final]
        public double EstimatedEffInitialStackInNextHand { get; set; }
        [Final]
        public double EstimatedEffInitialStackInNextHandInBB { get; set; }
        [Final]
        public double EstimatedEffInitialStackInNextHandInM { get; set; }

        [Dynamic]
        public double? EffStackOnFirstAction { get; set; }
        [Dynamic]
        public double? EffStackAmongVpipedOnFirstAction { get; set; }

        [Dynamic]
        public bool IsFolded { get; set; }
        [Dynamic]
        public bool OpenRaisedPreflop { get; set; }
        [Dynamic]
        public bool CalledOpenRaisePreflop { get; set; }
        [Dynamic]
        public bool Did3betPreflop { get; set; }
        [Dynamic]
        public bool Called3betPreflop { get; set; }

        [Dynamic]
        public bool WasHuOnFlop { get; set; }
        [Final]
        public double AmountWonInHand { get; set; }
        [Final]
        public double AmountWonFromHero { get; set; }
        [Dynamic]
        public double InvestmentInHand { get; set; }
        /// <summary>
        /// Money put into the pot minus the bet handed back; 10 invested with 4 returned gives 6.
        /// </summary>
        public double EffInvestmentInHand => this.InvestmentInHand - this.ReturnedBet;
        [Final]
        public double? AllInEvInHand { get; set; }
        [Final]
        public double AllInEvDiff { get; set; }
        [Final]
        public double RakePaid { get; set; }
        [Final]
        public double PotWonAtSd { get; set; }
        [Final]
        public double MaxPotToWin { get; set; }
        [Final]
        public double? WinAllInChance { get; set; }

        [Initial]
        public bool IsFirstToActInHand;

        [Final]
        public Streets? AllinStreet { get; set; }
        /// <summary>
        /// Derived only from AllinStreet, which FillBlinds sets to Preflop when the ante or a first
        /// blind could not be covered in full.
        /// </summary>
        public bool IsAllin => this.AllinStreet != null;
        /// <summary>
        /// Has no state attribute, unlike AllinStreet, so the filtered logs leave it out.
        /// </summary>
        public Streets? AlmostAllinStreet { get; set; }
        /// <summary>
        /// Some tournament details, which some rooms provide
        /// Example: 
        ///     currency code, bubble factor, win percent...
        /// </summary>
        [Final]
        public PlayerHandTournamentInfo TournamentInfo { get; set; }

        [Dynamic]
        public PreflopActionRows PreflopActionRow { get; set; }
        [Dynamic]
        public PostflopActionRows FlopActionRow { get; set; }
        [Dynamic]
        public PostflopActionRows TurnActionRow { get; set; }
        [Dynamic]
        public PostflopActionRows RiverActionRow { get; set; }
        [Dynamic]
        public PreflopActionFacing PreflopActionFacing { get; set; }

        [Dynamic]
        public bool IsInPositionFlop { get; set; }
        [Dynamic]
        public bool IsOutOfPositionFlop { get; set; }

        public BaseStats BaseStats { get; set; }

        [Initial]
        public bool IsDealer { get; set; }

        [Initial]
        public bool PostedStraddle { get; set; }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerInHand FromParsedData(PlayerParsedData data)
        {
            // data must not be null, because its members are read straight away; this sets the
            // same members, with the same fallbacks, as the constructor does with non-null data.
            PlayerInHand playerInHand = new PlayerInHand(null)
            {
                Nickname = data.Nickname,
                InitialStacksize = data.Stacksize, 
                SeatNmb = data.SeatNmb, 
                PocketCards = data.PocketCards,
                IsHero = data.IsHero,
                ReturnedBet = data.ReturnedBet ?? 0,
                IsSittingOut = data.IsSittingOut ?? false,

                PostedSmallBlindFirst = data.PostedSmallBlind ?? false,
                PostedBigBlindFirst = data.PostedBigBlind ?? false,
                PostedBigBlindOutOfQueue = data.PostedBigBlindOutOfQueue ?? false,
                PostedSmallBlindOutOfQueue = data.PostedSmallBlindOutOfQueue ?? false,
                PostedStraddle = data.PostedStraddle,
                PotWonAtSd = data.PotWonAtSd ?? 0,

                TournamentInfo = PlayerHandTournamentInfo.FromParsedData(data.TournamentInfo),
                AmountWonInHand = data.AmountWon ?? 0
            };

            return playerInHand;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double AmountToInvestIntoBlinds(Hand hand)
        {
            // Adds the full configured amounts for each kind posted, not capped by the stack. For
            // example, BB 2 and SB 1 both posted, with no straddle and an ante of 0.5, gives 3.5.
            double sumToInvest = 0;

            // A first posting and an out-of-queue posting count the same here.
            if (PostedBigBlindFirst || PostedBigBlindOutOfQueue)
                sumToInvest += hand.BBAmount;

            if (PostedSmallBlindFirst || PostedSmallBlindOutOfQueue)
                sumToInvest += hand.SBAmount;
            if (PostedStraddle)
                sumToInvest += hand.Straddle;

            // The ante is added whenever the hand has one, whether or not this player posted any
            // blind.
            if (hand.HasAnte)
            {
                sumToInvest += hand.Ante;
            }

            return sumToInvest;
        }

        public bool PostedAnyBlind
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The straddle flag is not checked here; only the four small- and big-blind flags
                // make this true.
                if (PostedBigBlindOutOfQueue)
                    return true;
                if (PostedSmallBlindOutOfQueue)
                    return true;
                if (PostedSmallBlindFirst)
                    return true;
                if (PostedBigBlindFirst) 
                    return true;

                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerInHand FromPlayerInfoLive(PlayerSeatInfoLive info)
        {
            // Unlike the parsed path, this sets IsDealer and leaves ReturnedBet, IsSittingOut,
            // PotWonAtSd, AmountWonInHand and TournamentInfo at their defaults.
            PlayerInHand playerInHand = new PlayerInHand(null)
            {
                Nickname = info.Nickname,
                InitialStacksize = info.Stacksize,
                SeatNmb = info.SeatNmb,
                PocketCards = info.PocketCards.TryParsePocketCards(),
                IsHero = info.IsHero,
                PostedBigBlindFirst = info.PostedBigBlind,
                PostedSmallBlindFirst = info.PostedSmallBlind,
                PostedBigBlindOutOfQueue = info.PostedBigBlindOutOfQueue,
                PostedSmallBlindOutOfQueue = info.PostedSmallBlindOutOfQueue,
                PostedStraddle = info.PostedStraddle,
                IsDealer = info.IsDealer
            };

            return playerInHand;
        }

        /// <summary>
        /// The null-conditional gives null when there are no pocket cards rather than throwing.
        /// </summary>
        [Initial]
        public List<Card> ListCards => this.PocketCards?.Cards;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetActionStamp(Streets street)
        {
            // A street with no entry yields null, because TryGetValue sets the out value to its
            // default on a miss; a null ActionStamps throws NullReferenceException.
            this.ActionStamps.TryGetValue(street, out string stamp);
            return stamp;
        }

        #region Debug & Log

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogInitialState(Session ses)
        {
            // Only the initial-state log adds "[Initial]" to the nickname; the dynamic and final
            // logs use the bare nickname.
            ses.LogObjectByAttrtibutes(Nickname + "[Initial]", this, typeof(InitialAttribute));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogDynamicState(Session ses)
        {
            ses.LogObjectByAttrtibutes(Nickname, this, typeof(DynamicAttribute));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogFinalState(Session ses)
        {
            ses.LogObjectByAttrtibutes(Nickname, this, typeof(FinalAttribute));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogFullObject(Session ses)
        {
            // Passes the whole object with no attribute filter, so untagged members such as
            // StacksizeDynamic and BaseStats are included too.
            ses.LogObject(Nickname, this);
        }
        #endregion
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(string other)
        {
            // An ordinal, case-sensitive comparison against the nickname; a null argument matches
            // only a null nickname.
            return other == this.Nickname;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return Nickname;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FillBlinds(double sbAmount, double bbAmount, double ante)
        {
            // Chips left after the full ante is owed, floored at 0. It is based on the ante owed,
            // not the ante posted, so a stack smaller than the ante leaves 0 for the blinds.
            double maxAmtLeftToInvest = Math.Max(0, InitialStacksize - ante);

            // Caps the posted ante at the starting stack; a stack of 0.5 against an ante of 1
            // posts 0.5.
            PostedAnteAmount = Math.Min(ante, InitialStacksize);
            // The 0.01 margin keeps small floating-point differences from counting as a shortfall;
            // a real shortfall means the stack ran out on the ante, so the player is all-in
            // preflop.
            if (ante - PostedAnteAmount > 0.01)
            {
                AllinStreet = Streets.Preflop;
            }

            // The big blind takes precedence when both first-posting flags are set. Out-of-queue
            // postings and the straddle get no posted amount here.
            if (PostedBigBlindFirst)
            {
                // Worked example: a stack of 1.5, an ante of 1 and a BB of 2 leave 0.5 to invest,
                // so 0.5 is posted. The 1.5 shortfall exceeds 0.01, so AllinStreet becomes
                // Preflop.
                PostedBigBlindAmount = Math.Min(bbAmount, maxAmtLeftToInvest);
                if (bbAmount - PostedBigBlindAmount > 0.01)
                {
                    AllinStreet = Streets.Preflop;
                }
            }
            else if (PostedSmallBlindFirst)
            {
                // The same cap applies to the small blind. A stack of 3 with an ante of 1 and an
                // SB of 1 posts the full 1 and leaves AllinStreet untouched.
                PostedSmallBlindAmount = Math.Min(sbAmount, maxAmtLeftToInvest);
                if (sbAmount - PostedSmallBlindAmount > 0.01)
                {
                    AllinStreet = Streets.Preflop;
                }
            }
        }
    }
}
