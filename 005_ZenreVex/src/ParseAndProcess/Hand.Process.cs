/*
 * Turns a parsed hand into derived statistics for its players and actions. The method checks its
 * inputs, clips stacks to the cap, assigns positions, and then walks every street's actions to
 * fill pot, stack, sizing and position figures. After that it settles uncalled bets, end stacks,
 * next-hand estimates, tournament places, the rake split and all-in equity. While streets are
 * walked, state is kept in a dictionary keyed by nickname that holds each live player's remaining
 * stack, current street bet and street-start stack; a fold removes the player's entry. Positions
 * are assigned before the per-player pass because investments, the BB and straddle players and the
 * hero position all read Position.
 */
namespace ZenreVex.ParseAndProcess {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Database;

    using global::Common;

    using Gurock.SmartInspect;

    using CalsaLia;

    using ZenreVex.Common;
    using ZenreVex.Config;
    using ZenreVex.Hud;
    using ZenreVex.Poker;

    using ParseAndProcess.Helpers;

    /// <summary>
    /// Represents the poker hand
    /// </summary>
    public partial class Hand {
        #region Methods
        /// <summary>
        /// Processes the hand and fills needed fields
        /// </summary>
        /// <param name="iRegHelper"></param>
        /// <returns></returns>
        public Hand Process(IRegHelper iRegHelper) {
            // The null check runs before IsProcessed is set, so a call rejected here leaves the
            // hand still processable.
            if (iRegHelper == null) {
                throw new ArgumentNullException(nameof(iRegHelper));
            }

            // IsProcessed is set before the try block, so a hand whose processing throws cannot be
            // processed again; any second call ends here.
            if (IsProcessed) {
                throw new InvalidOperationException("Hand is already processed");
            }

            IsProcessed = true;

            try {
                // With a single player there are no opponents, and later Max calls over "other
                // players" would have no elements to work on.
                if (Players.Count == 1) {
                    throw new InvalidOperationException("Players.Count == 1");
                }

                if (this.GameTypeOption == null) {
                    throw new InvalidOperationException("GameTypeOption is null");
                }

                // BBAmount is the divisor for every InBB figure computed below, so a near-zero
                // value is rejected before it can produce infinite or NaN ratios.
                if (this.BBAmount.IsAlmostZero()) {
                    throw new InvalidOperationException("BBAmount is zero");
                }

                // Only non-dynamic hands have DatePlayed shifted by GetShifted for the room;
                // dynamic hands keep the parsed value.
                if (!this.IsDynamic)
                    this.DatePlayed = this.DatePlayed.GetShifted(this.Room);

                if (this.IsCap) {
                    // The cap is 30 big blinds on WinningPokerNetwork and 20 elsewhere; for
                    // example, a BB of 0.5 on another room gives a cap of 10, and a player
                    // starting with 25 is treated as starting with 10.
                    this.CapAmount = ((this.Room == Rooms.WinningPokerNetwork ? 30 : 20) * this.BBAmount).RoundDeviation();
                    foreach (PlayerInHand player in this.Players) {
                        player.InitialStacksize = Math.Min(this.CapAmount, player.InitialStacksize);
                    }
                } else {
                    // An uncapped game uses double.MaxValue, so each later Math.Min(CapAmount,
                    // ...) leaves the other value unchanged.
                    this.CapAmount = double.MaxValue;
                }

                // Players who are sitting out are removed only in cash games; tournament hands
                // keep every seat.
                if (!this.IsTourney)
                    this.RemoveSitoutedPlayers();
                // In complete, non-dynamic cash hands that have street data, a player with a zero
                // starting stack is dropped unless flagged as sitting out or as having posted the
                // BB out of queue.
                if (!this.IsDynamic && !this.IsPartial && !this.IsTourney && this.StreetDatas != null && this.StreetDatas.Count > 0) {
                    this.Players.RemoveAll(p => p.InitialStacksize.IsAlmostZero() && !p.IsSittingOut && !p.PostedBigBlindOutOfQueue);
                }
                // Players without a position (the parsers give none) get one from the button seat,
                // so the sort below puts them in table order.
                foreach (PlayerInHand player in this.Players.Where(p => p.Position == Positions.Unknown))
                    player.Position = this.GetPositionStudIfHasnt(player);
                // Sorts by Position and then by PositionIndex; the index loop below relies on this
                // order, since each player's new position is derived from their distance to the BB
                // in the list.
                this.Players.Sort(new ComparerLamda<PlayerInHand>(p => p.Position, p => p.PositionIndex, true));

                // Positions are rebuilt from seat order for every non-dynamic hand, and for
                // dynamic hands only when they are PartyPoker-format or live.
                if (!this.IsDynamic || this.HhFormatRoom == Rooms.PartyPoker || this.IsLive) {
                    // stdPos is the list index of the BB player and becomes the reference point
                    // for every position assigned below.
                    int stdPos = this.Players.IndexOf(p => p.Position == Positions.BB);

                    if (stdPos == -1) {
                        int btnPos = this.Players.IndexOf(p => p.Position == Positions.BTN);
                        // Without a BB, it is taken as two seats after the button, or one seat
                        // heads-up, wrapping past the end; for example, with 6 players and BTN at
                        // index 4, 4 + 2 = 6 wraps to index 0.
                        stdPos = btnPos + (this.Players.Count > 2 ? 2 : 1);
                        if (stdPos >= this.Players.Count) {
                            stdPos -= this.Players.Count;
                        }
                    }

                    if (stdPos == -1) {
                        throw new InvalidOperationException("Can't find BB position");
                    }

                    for (var index = 0; index < this.Players.Count; index++) {
                        var player = this.Players[index];
                        player.PositionIndex = index;
                        // With a straddle, the seat just after the BB in list order (index 0 when
                        // the BB is last) gets Positions.Straddle instead of a distance bit.
                        if (HasStraddle && (stdPos - index == -1 || (index == 0 && stdPos == Players.Count - 1))) {
                            player.Position = Positions.Straddle;
                        } else {
                            // A player d seats before the BB gets the flag 1 << d, and players
                            // after it wrap around the table; with 6 players and the BB at index
                            // 3, index 1 gets 1 << 2 = 4, index 4 gets 1 << (6 + 3 - 4) = 32, and
                            // index 5 gets 16.
                            player.Position = stdPos - index >= 0 ? (Positions) (1 << (stdPos - index)) : (Positions) (1 << this.Players.Count + stdPos - index);
                        }

                        // In PartyPoker-format tournaments, the posted-first blind flags are
                        // derived from the positions just assigned, not from the parsed data.
                        if (this.HhFormatRoom == Rooms.PartyPoker && this.IsTourney) {
                            if (player.Position == Positions.BB) {
                                this.Players[index].PostedBigBlindFirst = true;
                            } else if (player.Position == Positions.SB) {
                                this.Players[index].PostedSmallBlindFirst = true;
                            }
                        }

                        // Heads-up, the dealer is the SB player; otherwise the dealer is the BTN
                        // player.
                        player.IsDealer = this.Players.Count == 2 ? player.Position == Positions.SB : player.Position == Positions.BTN;
                    }
                }

                string heronameInConfig = ConfigRooms.I.GetHeroname(this.Room);
                // A blank configured name falls back to HeroPlayer; a configured name that matches
                // nobody leaves HeroPlayerByConfig null, which later code checks before using it.
                this.HeroPlayerByConfig = string.IsNullOrWhiteSpace(heronameInConfig) ? this.HeroPlayer : this.Players.FirstOrDefault(p => p.Nickname == heronameInConfig);
                // StacksizeDynamic is the stack GetRemainingStacksize reports after the player's
                // largest bet in the hand.
                this.Players.ForEach(
                    p =>
                        p.StacksizeDynamic = this.GetRemainingStacksize(p, GetMaxBetInHand(p)));

                // M accumulates every posted ante, BB and SB, plus one extra SB or BB for each
                // out-of-queue post, plus the straddle; for example, SB 1, BB 2 and six antes of
                // 0.25 give M = 4.5. It later divides every InM figure and seeds the starting pot.
                foreach (PlayerInHand player in this.Players) {
                    this.M +=
                        player.PostedAnteAmount + player.PostedBigBlindAmount + player.PostedSmallBlindAmount;
                    if (player.PostedSmallBlindOutOfQueue) {
                        this.M += this.SBAmount;
                    }

                    if (player.PostedBigBlindOutOfQueue) {
                        this.M += this.BBAmount;
                    }
                }

                if (this.HasStraddle) {
                    this.M += this.Straddle;
                }

                //collect common initial data
                var actualCurrentActionDatas = new Dictionary<string, CurrentActionData>();

                var positions = new List<Positions>();

                foreach (PlayerInHand player in this.Players) {
                    // Starting stacks are expressed in big blinds and in M, both rounded by
                    // RoundDeviation.
                    player.InitialStacksizeInBB = (player.InitialStacksize / this.BBAmount).RoundDeviation();
                    player.InitialStacksizeInM = (player.InitialStacksize / this.M).RoundDeviation();

                    // A player sitting out still counts as active in a tournament, but not in a
                    // cash game.
                    if (!player.IsSittingOut || this.IsTourney) {
                        this.ActivePlayersCount++;
                    }

                    // Chipsum totals the starting stacks after any cap clipping done above.
                    this.Chipsum += player.InitialStacksize;

                    // Opening investment: the BB amount for the BB seat, the SB amount only for an
                    // SB seat that posted it first, plus the ante, out-of-queue blinds and the
                    // straddle; for example, a BB of 2 with an ante of 0.25 gives 2.25.
                    double investment =
                        ((player.Position == Positions.BB
                             ? player.PostedBigBlindAmount
                             : player.Position == Positions.SB && player.PostedSmallBlindFirst
                                   ? player.PostedSmallBlindAmount
                                   : 0) + player.PostedAnteAmount).RoundDeviation();
                    if (player.PostedBigBlindOutOfQueue) {
                        investment += this.BBAmount;
                    }
                    if (player.PostedSmallBlindOutOfQueue) {
                        investment += this.SBAmount;
                    }
                    if (player.PostedStraddle) {
                        investment += this.Straddle;
                    }
                    // Stacksize is what remains after the opening investment; BetAmount excludes
                    // the ante and any out-of-queue SB, so only live money counts toward the
                    // preflop bet. For a BB player with a 100 stack, BB 2 and ante 0.25, this
                    // gives Stacksize 97.75, BetAmount 2 and InitialStacksizeOnStreet 99.75. A
                    // duplicate nickname makes Add throw.
                    actualCurrentActionDatas.Add(
                        player.Nickname,
                        new CurrentActionData {
                            Player = player,
                            Stacksize =
                                (player.InitialStacksize - investment).RoundDeviation(),
                            BetAmount =
                                (investment - player.PostedAnteAmount - (player.PostedSmallBlindOutOfQueue ? this.SBAmount : 0))
                                .RoundDeviation(),
                            InitialStacksizeOnStreet =
                                (player.InitialStacksize - player.PostedAnteAmount
                                 - (player.PostedSmallBlindOutOfQueue ? this.SBAmount : 0)).RoundDeviation()
                        });

                    // InvestmentInHand starts at the opening investment and grows with each action
                    // the player makes.
                    player.InvestmentInHand = investment;

                    // PreflopCardsNmb is filled only for Texas Hold'em hands where the player's
                    // cards are known.
                    if (player.IsCardsKnown) {
                        this.HasKnownCards = true;

                        if (this.IsTexasHoldem) {
                            player.PreflopCardsNmb = player.PocketCardsHoldem.GetPreflopCellNmb();
                        }
                    }

                    // ActionStamps is reset here and then receives one short abbreviation per
                    // action for each street during the walk.
                    player.ActionStamps = new Dictionary<Streets, string>();

                    player.IsHero = player.Nickname == this.Heroname;

                    if (player.IsHero) {
                        this.HeroPosition = player.Position;
                        this.HerosPositionInNextHand = HeroPosition.GetNextPosition(this.Players.Count, HasStraddle);
                    }

                    // The configured hero always counts as a reg, and everyone else is looked up
                    // through iRegHelper; Add throws if the same nickname appears twice.
                    this.DicNickname_IsReg.Add(
                        player.Nickname, iRegHelper != null && (player == this.HeroPlayerByConfig || iRegHelper.IsReg(player.Nickname, this.Room, this.GameTypeOption)));

                    // These are defaults: each player who acts has LastActionStreet overwritten
                    // with the street of their last action during the walk.
                    player.LastActionStreet = Streets.River;
                    player.LastSeenStreet = Streets.Preflop;

                    if (player.PostedBigBlindOutOfQueue) {
                        this.SomebodyPostedBbOutOfQueue = true;
                    }

                    // PlayerOnBB and PlayerOnStraddle are used later when nobody voluntarily puts
                    // money in, to hand back the uncalled blind or straddle.
                    if (player.Position == Positions.BB) {
                        this.PlayerOnBB = player;
                    } else {
                        if (player.PostedStraddle) {
                            this.PlayerOnStraddle = player;
                        }
                    }

                    if (HhFormatRoom == Rooms.Winamax && player.PostedSmallBlindFirst &&
                        player.Position != Positions.SB) { //winamax bug when hh writes sb posted before ante
                        // Only InvestmentInHand receives the extra SB here; the player's live
                        // stack and bet data keep the values set above.
                        player.InvestmentInHand += SBAmount;
                    }

                    // positions holds the positions of players still in the hand; each fold
                    // removes one entry, and the in-position checks run against it.
                    positions.Add(player.Position);
                }

                // The first player to act is the one with the largest PositionIndex, which is the
                // last entry in the sorted list.
                this.FirstPlayerToAct = this.Players.WithMaxValue(p => p.PositionIndex);
                this.FirstPlayerToAct.IsFirstToActInHand = true;

                // Both pot counters start at M, because every blind, ante and straddle is already
                // in the pot before any action.
                var potOnStreetStart = this.M;
                double totalPot = this.M;

                var vpipedNicknames = new HashSet<string>();
                var lastActionsPlayersMap = new Dictionary<string, List<ActionInHand>>();

                // The hand counts as being in its initial state when there are no streets at all,
                // or when the first street has no actions.
                this.IsInInitialState = this.StreetDatas.Count == 0 || this.StreetDatas[0].Actions.Count == 0;
                // cashFirstTime and tourneyFirstTime record whether the hero by name and the hero
                // by config are still in the hand; each becomes false on that player's fold and is
                // copied onto every action.
                var cashFirstTime = this.HasHero;
                var tourneyFirstTime = this.HeroPlayerByConfig != null;

                // These three flags track the preflop raise sequence (open, then re-raise, then a
                // further raise) for classifying raisers and callers.
                bool oneRaise = false;
                bool openRaise = false;
                bool r3Bet = false;
                // This is true when every street is either empty or starts with an Allin action,
                // which includes a hand with no streets at all.
                this.IsAutoAllinAfterBlinds = this.StreetDatas.All(
                    sd => sd.Actions.Count == 0 || sd.Actions[0].Type == ActionTypes.Allin);

                // Collects the nickname of every player found all-in so far; its count before each
                // street is stored as that street's PlayersInAllinCount.
                var playersAlreadyMademAllinList = new List<string>();

                foreach (StreetData streetData in this.StreetDatas) {
                    streetData.PlayersInAllinCount = playersAlreadyMademAllinList.Count;
                    this.LastStreet = streetData.Street;
                    if (streetData.StreetBoardCards != null) {
                        // The board string grows by each street's card values; the side-pot code
                        // later cuts it at two characters per card.
                        this.Board += streetData.StreetBoardCards.AggregateToStr(c => c.Value);
                    }

                    // Exactly two live players at the flop marks both their action data and the
                    // players themselves as heads-up.
                    if (streetData.Street == Streets.Flop && actualCurrentActionDatas.Count == 2) {
                        actualCurrentActionDatas.ForEach(
                            kv => {
                                kv.Value.IsHeadsup = true;
                                kv.Value.Player.WasHuOnFlop = true;
                            });
                    }

                    // On postflop streets, AddAllinCallAction runs first for every live player,
                    // and then each street-start stack is reset to the current stack, so effective
                    // stacks on later streets use the chips left at that point.
                    if (streetData.Street != Streets.Preflop) {
                        actualCurrentActionDatas.ForEach(kv => this.AddAllinCallAction(streetData, kv));
                    }
                    if (streetData.Street != Streets.Preflop) {
                        foreach (KeyValuePair<string, CurrentActionData> kv in actualCurrentActionDatas) {
                            kv.Value.InitialStacksizeOnStreet = kv.Value.Stacksize;
                        }
                    }

                    // In the PartyPoker format, players who posted the BB out of queue leave the
                    // live set after preflop; RemoveIfExists tolerates a player who has already
                    // gone.
                    if (this.HhFormatRoom == Rooms.PartyPoker && streetData.Street != Streets.Preflop) {
                        foreach (PlayerInHand playerInHand in this.Players.Where(p => p.PostedBigBlindOutOfQueue)) {
                            actualCurrentActionDatas.RemoveIfExists(playerInHand.Nickname);
                        }
                    }

                    // Streets without actions only record their state: a dynamic hand sets
                    // NextPlayerToAct on the previous street's last action, and a non-dynamic
                    // postflop street stores its pot and stacks.
                    if (streetData.Actions.Count == 0) {
                        if (IsDynamic && streetData.Street != Streets.Preflop) {
                            var previous = StreetDatas.PreviousTo(streetData);
                            if (previous.Actions.Count > 0) {
                                previous.Actions.Last().NextPlayerToAct = this.Players.Where(p => p.IsFolded == false).WithMaxValue(p => p.PositionIndex);
                            }
                        }

                        if (streetData.Street != Streets.Preflop &&
                            this.IsDynamic == false) {
                            streetData.InitialPot = totalPot;
                            // Each unfolded player's hand-start stack, not their street-start
                            // stack, is stored under their nickname.
                            this.Players.Where(p => p.IsFolded == false).ForEach(p => streetData.InitialStacksizes.Add(p.Nickname, p.InitialStacksize));
                            streetData.InitialPotInBB = (streetData.InitialPot / this.BBAmount).RoundDeviation();
                        }

                        // A preflop street with no actions still counts one active player.
                        if (streetData.Street == Streets.Preflop) {
                            streetData.ActivePlayersCount++;
                        }

                        continue;
                    }

                    // Everything from here to the end of the action loop applies only to streets
                    // that have actions.
                    this.LastStreetWithAction = streetData.Street;
                    var actorsOnStreet = new List<string>();

                    // InitialPot is the pot carried into the street, after any rake taken from
                    // earlier streets.
                    streetData.InitialPot = totalPot;
                    streetData.InitialPotInBB = (totalPot / this.BBAmount).RoundDeviation();

                    Streets currentStreet = streetData.Street;
                    bool previousPglrFold = false;
                    ActionInHand previousPglrAction = null;
                    bool raiseWasOnStreet = false;
                    bool currentStreetIsPreflop = streetData.Street == Streets.Preflop;
                    // maxBetAmount is the largest raise increment on the street and betAmount the
                    // largest bet-to level; both start at PreflopBigBet preflop and at 0 later,
                    // and their sum is the no-limit minimum raise. With PreflopBigBet 2 the
                    // minimum is 4; after a raise to 6, the increment is 4 and the level 6, so the
                    // minimum becomes 10.
                    double maxBetAmount = streetData.Street == Streets.Preflop ? PreflopBigBet : 0;
                    double betAmount = streetData.Street == Streets.Preflop ? PreflopBigBet : 0;
                    int raiseCounter = 0;
                    string previousActionStamp = null;
                    bool hadFirstVoluntaryAction = false;
                    // Actions are processed in order, and every figure computed for an action
                    // reflects the state just before it; the state is updated only at the end of
                    // the iteration.
                    for (int i = 0; i < streetData.Actions.Count; i++) {
                        ActionInHand action = streetData.Actions[i];
                        // SomebodyDidVip is set by any action other than a fold, on any street.
                        if (action.Type != ActionTypes.Fold) {
                            this.SomebodyDidVip = true;
                        }

                        this.LastAction = action; //to correctly parse amount shoved when not all in specified
                        // An action by a player whose entry was removed by a fold throws.
                        PlayerInHand playerData = this.FindPlayer(action.Nickname);
                        if (!actualCurrentActionDatas.ContainsKey(action.Nickname))
                            throw new InvalidOperationException(action.Nickname + " acts after fold");

                        CurrentActionData currentActionData = actualCurrentActionDatas[action.Nickname];

                        action.IsHero = this.HasHero && action.Nickname == Heroname;
                        action.IsHeroLeftInHand = cashFirstTime;
                        action.IsHeroByConfigLeftInHand = tourneyFirstTime;

                        // A fold by the hero or by the configured hero clears that player's flag,
                        // so their later actions, and everyone else's, record that the hero has
                        // left.
                        if (action.IsHero && action.Type == ActionTypes.Fold)
                            cashFirstTime = false; //fold works for both tourney and cash
                        if (tourneyFirstTime && action.Nickname == this.HeroPlayerByConfig.Nickname &&
                            action.Type == ActionTypes.Fold)
                            tourneyFirstTime = false;

                        //*******************IPOKER PARSE HACK******************//

                        if (!IsDynamic && !IsLive) {
                            // An all-in whose type was not parsed becomes a Bet postflop. Preflop
                            // it becomes a Call when the player's bet plus the amount does not
                            // exceed the largest current bet, and a Raise otherwise.
                            if (!action.ParsedData.Type.HasValue && action.ParsedData.IsAllin == true) {
                                if (!currentStreetIsPreflop) {
                                    action.Type = ActionTypes.Bet;
                                } else {
                                    if (currentActionData.BetAmount + action.Amount <= actualCurrentActionDatas.Values.Max(a => a.BetAmount)) {
                                        action.Type = ActionTypes.Call;
                                    } else {
                                        action.Type = ActionTypes.Raise;
                                        // For IPoker a Raise amount becomes a raise-to total; for
                                        // example, a current bet of 2 plus an all-in of 10 gives
                                        // 12.
                                        if (this.HhFormatRoom == Rooms.IPoker) {
                                            action.Amount = (action.Amount + currentActionData.BetAmount).RoundDeviation();
                                        }
                                    }
                                }
                            }
                        }

                        //**********************************//

                        if (this.HhFormatRoom == Rooms.PartyPoker || this.HhFormatRoom == Rooms.Pacific || this.HhFormatRoom == Rooms.WinningPokerNetwork) {
                            // For these three formats a Raise amount has the player's current bet
                            // added; actions already marked IsDynamicallyProcessed keep their
                            // amount, so the addition happens only once per action.
                            if (action.Type == ActionTypes.Raise) {
                                if (IsDynamic == false || action.IsDynamicallyProcessed == false) {
                                    //raise 100 means raise to 100, not raise from 40 to 140
                                    action.Amount = (action.Amount + currentActionData.BetAmount).RoundDeviation();
                                }
                            }
                        }

                        // For dynamic hands read through these caption tools, a call amount is
                        // reduced by the player's current bet; for example, a bet of 2 and a
                        // parsed call of 6 gives 4.
                        if (IsDynamic == true && action.IsDynamicallyProcessed == false && (action.Type == ActionTypes.Call)) {
                            if (SideSoftware == SideSoftware.StarsCaption || SideSoftware == SideSoftware.PacificCaption || SideSoftware == SideSoftware.PacificCaption2) {
                                action.Amount = (action.Amount - currentActionData.BetAmount).RoundDeviation();
                            }
                        }

                        // On Winamax, a preflop raise by a player who posted the SB out of queue
                        // has SBAmount subtracted from it, unless the action was already processed
                        // dynamically.
                        if (this.HhFormatRoom == Rooms.Winamax && currentActionData.Player.PostedSmallBlindOutOfQueue) {
                            if (action.Type == ActionTypes.Raise && currentStreet == Streets.Preflop) {
                                if (IsDynamic == false || action.IsDynamicallyProcessed == false) {
                                    action.Amount -= SBAmount;
                                }
                            }
                        }

                        //**************WPN PARSE HACK******//
                        if (this.HhFormatRoom == Rooms.WinningPokerNetwork) {
                            // In a capped WPN game, an action with no parsed type that is marked
                            // capped becomes a Raise or a Bet depending on currentStreetIsPreflop.
                            if (IsCap == true) {
                                if (!action.ParsedData.Type.HasValue && action.ParsedData.IsCapped == true) {
                                    action.Type = currentStreetIsPreflop ? ActionTypes.Raise : ActionTypes.Bet;
                                }
                            }
                        }

                        // After the loop, LastActionType holds the type of the street's final
                        // action.
                        streetData.LastActionType = action.Type;

                        // The preflop stamp is the concatenation of the short abbreviations of the
                        // earlier actions, and is null for the first action; each player's first
                        // stamp later decides their PreflopActionFacing.
                        if (currentStreet == Streets.Preflop) {
                            action.PreviousActionStamp = previousActionStamp;
                            previousActionStamp += action.Type.ToShortAbr();
                        }
                        action.InitialPotOnStreet = streetData.InitialPot;
                        action.ShortAbbr = action.Type.ToShortAbr();
                        action.IndexOnStreet = i;
                        // These stack figures are taken before the action's amount is deducted.
                        CurrentActionData actionData = actualCurrentActionDatas[action.Nickname];
                        action.Stacksize = actionData.Stacksize;
                        action.StacksizeToInitialPot = (actionData.Stacksize / streetData.InitialPot).RoundDeviation();
                        action.StacksizeInBB = (actionData.Stacksize / this.BBAmount).RoundDeviation();
                        action.StacksizeInM = (actionData.Stacksize / this.M).RoundDeviation();
                        action.PotBeforeAction = totalPot;
                        action.IsReg = this.DicNickname_IsReg[action.Nickname];
                        action.IsFish = action.IsReg == false;

                        // This is true when the actor is a fish, or when at least two regs, the
                        // actor included, are still in the hand.
                        action.IsFishOrAtLeast2RegsLeft = action.IsFish ||
                                                                 actualCurrentActionDatas.Keys.Count(nickname => this.DicNickname_IsReg[nickname]) >= 2;

                        // This is true only heads-up, when the configured hero is the one other
                        // player still in the hand.
                        action.DoesOnlyUserLeftAsOpponent = this.HeroPlayerByConfig != null && actualCurrentActionDatas.Count == 2 && action.Nickname != HeroPlayerByConfig.Nickname
                            && actualCurrentActionDatas.Any(kv => kv.Key == this.HeroPlayerByConfig.Nickname);

                        // For a reg, this is true only when no other player who has already put
                        // money in is a fish; before anyone has done so, it is true only when the
                        // previous flag is false.
                        action.IsRegVsFishAction = action.IsFish == false &&
                                                   !(vpipedNicknames.Count > 0 ?
                                                    vpipedNicknames.Any(nickname => nickname != action.Nickname && this.DicNickname_IsReg[nickname] == false) : action.IsFishOrAtLeast2RegsLeft);
                        action.PlayersLeftInHand = (byte) actualCurrentActionDatas.Keys.Count;
                        action.VillainsLeftInHand = actualCurrentActionDatas.Where(
                            kv => kv.Key != action.Nickname).Select(kv => kv.Key).ToList();

                        if (HasStraddle) {
                            action.PostedStraddle = PlayerOnStraddle != null && action.Nickname == PlayerOnStraddle.Nickname;
                        }
                        // An action with no other live player is treated as corrupt data and
                        // throws.
                        if (action.VillainsLeftInHand.Count == 0) {
                            throw new InvalidOperationException(
                                $"No players left except hero in hand when action on {currentStreet} {action}");
                        }

                        // For example, an actor with 80 against live opponents with 50 and 120 at
                        // the start of the street has an effective stack of 80, or less under a
                        // lower cap.
                        double maxStacksizeAmongPlayersLeft = actualCurrentActionDatas.Where(kv => kv.Key != action.Nickname).Max(kv => kv.Value.InitialStacksizeOnStreet);
                        // The effective stack is the smaller of the actor's street-start stack and
                        // the largest street-start stack of another remaining player, limited by the cap.
                        action.EffStacksize = Math.Min(CapAmount, Math.Min(actionData.InitialStacksizeOnStreet, maxStacksizeAmongPlayersLeft));
                        if (action.EffStacksize > currentActionData.InitialStacksizeOnStreet) {
                            action.EffStacksize = currentActionData.InitialStacksizeOnStreet;
                        }

                        // These are the other live players who have already put money in preflop
                        // (DidVpip).
                        List<CurrentActionData> currentActionDatasVpipedVillains = actualCurrentActionDatas
                            .Where(kv => kv.Key != action.Nickname && kv.Value.Player.DidVpip)
                            .Select(kv => kv.Value)
                            .ToList();

                        // DefaultIfEmpty makes the villain maximum 0 when nobody else has put
                        // money in, so EffStacksizeAmongVpiped is 0 in that case.
                        action.EffStacksizeAmongVpiped = Math.Min(
                            CapAmount,
                            Math.Min(
                                actionData.InitialStacksizeOnStreet,
                                currentActionDatasVpipedVillains
                                    .Select(cad => cad.InitialStacksizeOnStreet)
                                    .DefaultIfEmpty()
                                    .Max()));
                        action.EffStacksizeAmongVpipedInBB = (action.EffStacksizeAmongVpiped / this.BBAmount).RoundDeviation();
                        action.EffStacksizeAmongVpipedInM = (action.EffStacksizeAmongVpiped / this.M).RoundDeviation();
                        if (currentStreet == Streets.Preflop && currentActionDatasVpipedVillains.Count > 0) {
                            action.IsInPositionToPlayersVpiped = currentActionDatasVpipedVillains.All(cad => playerData.Position.IsInPosition(cad.Player.Position, this.ActivePlayersCount, HasStraddle));
                            // Out of position requires every villain who has put money in to be in
                            // position to the actor; with a mixed table, both flags stay false.
                            action.IsOutOfPositionToPlayersVpiped = !action.IsInPositionToPlayersVpiped && currentActionDatasVpipedVillains.All(cad => cad.Player.Position.IsInPosition(playerData.Position, this.ActivePlayersCount, HasStraddle));
                        }
                        // The amount is clipped to the effective stack; for example, a shove of 80
                        // against an effective stack of 50 counts as 50.
                        action.AmountEff = action.Amount;
                        if (action.AmountEff > action.EffStacksize) {
                            action.AmountEff = action.EffStacksize;
                        }

                        // When facing a bet, the effective pot removes each live player's street
                        // bet, capped at the level the actor would reach by calling. With a pot of
                        // 16, of which the villain bet 6 and the actor 0, a call of 6 leaves 16 −
                        // 6 = 10.
                        action.AmountToCall = this.CalcAction_AmountToCall(action.Nickname, actualCurrentActionDatas);
                        // A Raise amount is a raise-to total, so the player's current bet is
                        // subtracted; other action amounts are already the chips added.
                        action.AmountInvestedByAction = action.Type == ActionTypes.Raise ? action.Amount - actionData.BetAmount : action.Amount;
                        double potAfterCalls = totalPot;
                        if (action.AmountToCall > 0) {
                            double betAmountAfterCall = actionData.BetAmount + action.AmountToCall;
                            potAfterCalls = totalPot - actualCurrentActionDatas.Values.Sum(cad => Math.Min(cad.BetAmount, betAmountAfterCall));
                        }
                        action.EffPotBeforeAction = potAfterCalls;
                        action.AmountToEffectiveStack = (action.AmountEff / action.EffStacksize).RoundDeviation();
                        action.AmountEffInBB = (action.AmountEff / this.BBAmount).RoundDeviation();
                        action.AmountEffInM = (action.AmountEff / this.M).RoundDeviation();

                        action.AmountToInitialPot = (action.AmountEff / streetData.InitialPot).RoundDeviation();
                        action.AmountToPot = (action.AmountEff / potAfterCalls).RoundDeviation();
                        // With no earlier non-fold action on the street, or one with a near-zero
                        // amount, the ratio is double.MaxValue.
                        action.AmountToPrevAction = (previousPglrAction != null && previousPglrAction.AmountEff.IsAlmostZero() == false ? action.AmountEff / previousPglrAction.AmountEff : double.MaxValue).RoundDeviation();
                        action.EffStacksizeInBB = (action.EffStacksize / this.BBAmount).RoundDeviation();
                        action.EffStacksizeInM = (action.EffStacksize / this.M).RoundDeviation();

                        action.EffStacksizeToInitPot = (action.EffStacksize / streetData.InitialPot).RoundDeviation();
                        action.EffStacksizeToPot = (action.EffStacksize / potAfterCalls).RoundDeviation();
                        // Without an earlier non-fold action on the street, this ratio is 0.
                        action.EffStacksizeToPrevAction = previousPglrAction != null ? (action.EffStacksize / previousPglrAction.AmountEff).RoundDeviation() : 0;
                        action.BetAmountEff = actionData.BetAmount;

                        // In no-limit, a check or bet preflop can raise from min(eff, 2 ×
                        // PreflopBigBet) up to all-in, and a postflop bet can range from one BB up
                        // to all-in. A player facing a bet can raise only when their stack beyond
                        // the current bet exceeds the call.
                        if (!IsLimit) {
                            if (action.Type == ActionTypes.Check || action.Type == ActionTypes.Bet) {
                                if (action.Street == Streets.Preflop) {
                                    action.PossibleRaiseAmountRange = new Common.Range(Math.Min(action.EffStacksize, PreflopBigBet * 2), action.EffStacksize);
                                } else {
                                    action.PossibleBetAmountRange = new Common.Range(this.BBAmount, action.EffStacksize);
                                }
                            } else {
                                if (action.EffStacksize - action.BetAmountEff <= action.AmountToCall) {
                                    action.IsRaisePossible = false;
                                } else {
                                    // The lower bound is the running minimum raise (largest
                                    // increment plus largest level), capped at the effective
                                    // stack.
                                    action.PossibleRaiseAmountRange = new Common.Range(Math.Min(action.EffStacksize, maxBetAmount + betAmount), action.EffStacksize);
                                }
                            }
                        } else {
                            // In limit games the sizes are fixed: 2 × PreflopBigBet preflop, one
                            // BB as the flop bet, and two BB on later streets; a Raise keeps its
                            // own amount as the only size.
                            if (action.Type == ActionTypes.Check || action.Type == ActionTypes.Bet) {
                                if (action.Street == Streets.Preflop) {
                                    action.PossibleRaiseAmountRange = new Common.Range(Math.Min(action.EffStacksize, 2 * PreflopBigBet), Math.Min(action.EffStacksize, 2 * PreflopBigBet));
                                } else {
                                    double possibleBetAmount = Math.Min(action.Street == Streets.Flop ? this.BBAmount : 2 * this.BBAmount, action.EffStacksize);
                                    action.PossibleBetAmountRange = new Common.Range(possibleBetAmount, possibleBetAmount);
                                }
                            } else if (action.Type == ActionTypes.Raise) {
                                action.IsRaisePossible = true;
                                action.PossibleRaiseAmountRange = new Common.Range(Math.Min(action.EffStacksize, action.Amount), Math.Min(action.EffStacksize, action.Amount));
                            } else {
                                // A call or fold can raise while fewer than four bets or raises
                                // have occurred on the street and the stack exceeds the bet plus
                                // one unit. The unit is one BB for streets up to the Flop in enum
                                // order and two BB after. For example, on the flop with BB 1 and a
                                // bet of 1, raising needs an effective stack above 2, and the
                                // raise goes to 3.
                                action.IsRaisePossible = raiseCounter < 4 && action.EffStacksize > currentActionData.BetAmount + (currentStreet <= Streets.Flop ? this.BBAmount : 2 * this.BBAmount);
                                if (action.IsRaisePossible) {
                                    double possibleRaiseAmount = Math.Min(action.EffStacksize,
                                        currentActionData.BetAmount + (currentStreet <= Streets.Flop ? this.BBAmount * 2 : this.BBAmount * 4));
                                    action.PossibleRaiseAmountRange = new Common.Range(possibleRaiseAmount, possibleRaiseAmount);
                                }
                            }
                        }

                        // Only bets and raises update the largest increment and the raise count
                        // that the limit check above reads.
                        if (action.Type == ActionTypes.Bet || action.Type == ActionTypes.Raise) {
                            maxBetAmount = Math.Max(maxBetAmount, (action.Type == ActionTypes.Call ? action.BetAmountEff + action.Amount : action.Amount) - betAmount);
                            raiseCounter++;
                        }

                        // betAmount keeps the highest bet-to level on the street; a call counts as
                        // the player's bet plus the amount.
                        betAmount = Math.Max(betAmount, action.Type == ActionTypes.Call ? actionData.BetAmount + action.Amount : action.Amount);
                        // IsRaisePossible is recomputed from the range, so any value set in the
                        // branches above is replaced here.
                        action.IsRaisePossible = action.PossibleRaiseAmountRange.Right > 0;
                        action.IsRaiseNotAllinPossible = action.IsRaisePossible && action.PossibleRaiseAmountRange.Left < action.EffStacksize;

                        // A call is an all-in call when the player's bet plus the amount to call
                        // equals the effective stack.
                        action.IsCallAllinPossible = (action.BetAmountEff + action.AmountToCall).IsAlmostEqual(action.EffStacksize);
                        action.IsCallNotAllinPossible = !action.IsCallAllinPossible;

                        action.Position = playerData.Position;

                        if (action.Type == ActionTypes.Fold) {
                            playerData.FoldedBeforeShowdown = true;
                        }

                        // The chips actually added: a Raise counts only the part above the current
                        // bet, so raising from 2 to 8 moves 6 from the stack.
                        double actionAmountToAdd = (action.Amount - (action.Type == ActionTypes.Raise ? actionData.BetAmount : 0)).RoundDeviation();
                        actionData.Stacksize -= actionAmountToAdd;

                        // The action stores the investment from before it; the player's total then
                        // grows by the chips just added.
                        action.InvestmentInHand = playerData.InvestmentInHand;
                        playerData.InvestmentInHand += actionAmountToAdd;

                        // Every preflop action before the first raise had the chance to limp.
                        if (currentStreet == Streets.Preflop && hadFirstVoluntaryAction == false) {
                            action.HadLimpOpportunity = true;
                        }

                        action.NotFoldHappedBefore = previousPglrFold;
                        // The first raise on the street is flagged, and actions before it record
                        // whether a raise was possible at their point; hadFirstVoluntaryAction is
                        // set only by a raise.
                        if (hadFirstVoluntaryAction == false) {
                            if (action.Type == ActionTypes.Raise) {
                                action.IsFirstRaiseActionOnStreet = true;
                                action.IsFirstRaiseActionOnStreetPossible = true;
                                hadFirstVoluntaryAction = true;
                            } else {
                                action.IsFirstRaiseActionOnStreetPossible = action.IsRaisePossible;
                            }
                        }

                        action.PreviousNonFoldAction = previousPglrAction;
                        // The player's own previous action, found in the map filled after each
                        // action, is linked forward to this one, and this action is marked as not
                        // the player's first.
                        var previousAction = GetPreviousAction(lastActionsPlayersMap, action.Nickname);
                        if (previousAction != null) {
                            previousAction.NextPlayersAction = action;
                            action.IsNotFirstIn = true;
                        }

                        //calc positions data 
                        if (!playerData.DidVpip) {
                            // Until the player has put money in preflop, their first-action
                            // effective stacks are recomputed on each action. One maximum covers
                            // every other unfolded player and the other covers only those who have
                            // put money in; both use starting stacks.
                            double maxStacksizeAmongNonVpipedActivePlayers = 0;
                            double maxStacksizeAmongVpiped = 0;
                            foreach (PlayerInHand otherPlayer in Players) {
                                if (otherPlayer == playerData || otherPlayer.IsFolded == true)
                                    continue;
                                if (otherPlayer.InitialStacksize > maxStacksizeAmongNonVpipedActivePlayers)
                                    maxStacksizeAmongNonVpipedActivePlayers = otherPlayer.InitialStacksize;
                                if (otherPlayer.DidVpip == false || otherPlayer.InitialStacksize <= maxStacksizeAmongVpiped)
                                    continue;
                                maxStacksizeAmongVpiped = otherPlayer.InitialStacksize;
                            }

                            if (maxStacksizeAmongNonVpipedActivePlayers > 0) {
                                playerData.EffStackOnFirstAction = Math.Min(playerData.InitialStacksize, maxStacksizeAmongNonVpipedActivePlayers);
                            }
                            if (maxStacksizeAmongVpiped.IsAlmostZero() == false) {
                                playerData.EffStackAmongVpipedOnFirstAction = Math.Min(playerData.InitialStacksize, maxStacksizeAmongVpiped);
                            }
                        }

                        // A fold records the player's dynamic stack figures, and then removes the
                        // player from the live set, from the set of players who have put money in,
                        // and from the position list; any later action by them throws.
                        if (action.Type == ActionTypes.Fold) {
                            playerData.IsFolded = true;
                            this.FoldedPlayers.Add(playerData);
                            playerData.StacksizeInBBDynamic = (playerData.StacksizeDynamic / this.BBAmount).RoundDeviation();
                            // The effective stack in BB is taken against the largest street-start
                            // stack of the other live players; the folder is still in the
                            // dictionary at this point and is excluded by nickname.
                            playerData.EffStacksizeInBBDynamic =
                                (Math.Min(
                                    actionData.InitialStacksizeOnStreet,
                                    actualCurrentActionDatas.Values.Where(cad => cad.Player.Nickname != playerData.Nickname).Max(cad => cad.InitialStacksizeOnStreet)) / this.BBAmount).RoundDeviation();
                            actualCurrentActionDatas.Remove(playerData.Nickname);
                            if (vpipedNicknames.Contains(action.Nickname)) {
                                vpipedNicknames.Remove(action.Nickname);
                            }
                            positions.Remove(playerData.Position);
                        } else {
                            // A preflop call before any raise on the street counts as a limp.
                            if (action.Type == ActionTypes.Call && currentStreet == Streets.Preflop && hadFirstVoluntaryAction == false) {
                                action.IsLimp = true;
                            }
                            if (!vpipedNicknames.Contains(action.Nickname)) {
                                vpipedNicknames.Add(action.Nickname);
                            }
                            // Only non-fold actions become previousPglrAction, which the next
                            // actions use for their size ratios.
                            previousPglrFold = true;
                            previousPglrAction = action;
                        }

                        playerData.LastActionStreet = currentStreet;

                        // These records feed the previous-action links and the action rows built
                        // from the stamps later.
                        lastActionsPlayersMap.AddOrAddToList(action.Nickname, action);
                        playerData.ActionStamps.AddOrAddToStr(currentStreet, action.Type.ToShortAbr());

                        // DidVpip is set by any preflop non-fold action, including a check.
                        if (action.Street == Streets.Preflop && action.Type != ActionTypes.Fold) {
                            playerData.DidVpip = true;
                        }

                        // A non-raise adds its clipped amount to the pot and to the player's bet;
                        // a Raise replaces the bet with the raise-to total, so only the difference
                        // enters the pot. For example, a pot of 3 where the player bet 2 and
                        // raises to 8 becomes 9.
                        if (action.Type != ActionTypes.Raise) {
                            if (action.AmountEff > 0) {
                                totalPot = (totalPot + action.AmountEff).RoundDeviation();
                                potOnStreetStart = (potOnStreetStart + action.AmountEff).RoundDeviation();
                                actionData.BetAmount = (actionData.BetAmount + action.AmountEff).RoundDeviation();
                            }
                        } else {
                            totalPot = totalPot + action.AmountEff - actionData.BetAmount;
                            potOnStreetStart = (potOnStreetStart + action.AmountEff - actionData.BetAmount).RoundDeviation();
                            actionData.BetAmount = action.AmountEff;
                            // PositionOfFirstRaiser is set by the first raise processed and is
                            // never overwritten later.
                            if (PositionOfFirstRaiser == null) {
                                PositionOfFirstRaiser = action.Position;
                            }
                        }

                        // A player is almost all-in when less than 1.5 BB of the effective stack
                        // remains after the bet, and all-in only when less than 0.01 remains; with
                        // BB 1, an effective stack of 50 and a bet of 49 is almost all-in but not
                        // all-in. Folders have no entry and are skipped.
                        if (actualCurrentActionDatas.ContainsKey(action.Nickname)) {
                            action.IsAlmostAllin = action.EffStacksize - actualCurrentActionDatas[action.Nickname].BetAmount < BBAmount * 1.5;
                            if (action.IsAlmostAllin) {
                                playerData.AlmostAllinStreet = currentStreet;
                                action.IsAllin = action.EffStacksize - actualCurrentActionDatas[action.Nickname].BetAmount < 0.01;
                            }
                        }

                        // An all-in marks the street, records the player's all-in street, and adds
                        // the player to the all-in list counted at the start of each street.
                        if (action.IsAllin) {
                            streetData.ContainsAllinAction = true;
                            playerData.AllinStreet = currentStreet;
                            playersAlreadyMademAllinList.Add(action.Nickname);
                        }
                        // Each distinct actor is counted once in the street's ActivePlayersCount.
                        if (!raiseWasOnStreet && !actorsOnStreet.Contains(action.Nickname)) {
                            actorsOnStreet.Add(action.Nickname);
                            streetData.ActivePlayersCount++;
                        }

                        if (action.Street == Streets.Flop) {
                            playerData.SawFlop = true;
                        }

                        if (action.Type != ActionTypes.Fold) {
                            // The street counts as capped when the last non-fold action is a check
                            // or a call, or when an all-in has occurred while
                            // currentStreetIsPreflop is true; & binds tighter than ||.
                            streetData.ActionCapped = streetData.ContainsAllinAction & currentStreetIsPreflop ||
                                              action.Type == ActionTypes.Check || action.Type == ActionTypes.Call;
                        }

                        if (action.Type != ActionTypes.Fold && action.Type != ActionTypes.Check) {
                            currentStreetIsPreflop = true;
                        }

                        // The first preflop raise marks its player as opener, the second as
                        // 3-bettor, and any later raise sets r3Bet. A call before the 3-bet marks
                        // a call of the open, and a call after it but before r3Bet marks a call of
                        // the 3-bet.
                        if (action.Street == Streets.Preflop) {
                            if (action.Type == ActionTypes.Raise) {
                                if (!openRaise) {
                                    playerData.OpenRaisedPreflop = true;
                                    openRaise = true;
                                } else {
                                    if (oneRaise == false) {
                                        playerData.Did3betPreflop = true;
                                        oneRaise = true;
                                    } else {
                                        if (openRaise && oneRaise) {
                                            r3Bet = true;
                                        }
                                    }
                                }
                            }
                            else if (action.Type == ActionTypes.Call) {
                                if (openRaise && !oneRaise) {
                                    playerData.CalledOpenRaisePreflop = true;
                                }
                                else if (openRaise && oneRaise && !r3Bet) {
                                    playerData.Called3betPreflop = true;
                                }
                            }
                        }

                        // Preflop the acting order is compared (a lower value acts later); after
                        // the flop the blinds act first, so the postflop order is used.
                        action.IsInPositionToPlayersLeft = positions.NotEqual(playerData.Position).All(p => currentStreet == Streets.Preflop ? playerData.Position.IsInPositionPreflop(p, HasStraddle) : playerData.Position.IsInPosition(p, this.ActivePlayersCount, HasStraddle));
                        // Out of position requires every remaining player to be in position to the
                        // actor, so a player seated between others gets both flags false.
                        action.IsOutOfPositionToPlayersLeft = positions.NotEqual(playerData.Position).All(p => currentStreet == Streets.Preflop ? p.IsInPositionPreflop(playerData.Position, HasStraddle) : p.IsInPosition(playerData.Position, this.ActivePlayersCount, HasStraddle));

                        // In dynamic hands, the next player to act is the first unfolded player
                        // that EnumerateAllFromItem yields from the actor, and the action is
                        // marked so that later passes skip the amount conversions above.
                        if (this.IsDynamic) {
                            action.NextPlayerToAct = this.Players
                                .EnumerateAllFromItem(p => p == playerData).FirstOrDefault(p => p.IsFolded == false);
                            action.IsDynamicallyProcessed = true;
                        }
                    }

                    // For each player who acted on the street, the first and last actions are
                    // flagged; preflop the first action's stamp sets PreflopActionFacing, and on
                    // the flop it sets the player's flop position flags.
                    foreach (string player in actorsOnStreet) {
                        string playerNickname = player;
                        streetData.Actions.Last(a => a.Nickname == playerNickname).IsLastPlayersActionOnStreet = true;
                        ActionInHand firstAction =
                            streetData.Actions.First(a => a.Nickname == playerNickname);
                        firstAction.IsFirstPlayersActionOnStreet = true;

                        if (streetData.Street == Streets.Preflop) {
                            this.FindPlayer(playerNickname).PreflopActionFacing = PreflopActionFacingHelper.ActionStampToPreflopActionFacing(firstAction.PreviousActionStamp);
                        }

                        if (streetData.Street == Streets.Flop) {
                            PlayerInHand actorData = this.FindPlayer(playerNickname);
                            actorData.IsInPositionFlop = firstAction.IsInPositionToPlayersLeft;
                            actorData.IsOutOfPositionFlop = firstAction.IsOutOfPositionToPlayersLeft;
                        }
                    }

                    // previousPglrAction is the street's last non-fold action once the loop is
                    // done.
                    if (previousPglrAction != null) {
                        previousPglrAction.IsLastNotFoldActionOnStreet = true;
                    }

                    // Rake is estimated per street from the total pot and the chips added on the
                    // street, and the bets are cleared, so each new street starts from zero bets.
                    totalPot -= this.HasRake ? RakeHelper.GetRakeApprox(totalPot, potOnStreetStart) : 0;
                    potOnStreetStart = 0;
                    foreach (var kv in actualCurrentActionDatas) {
                        kv.Value.BetAmount = 0;
                    }

                    // A preflop street where every action was a fold counts one extra active
                    // player, namely the one left in the hand.
                    if (streetData.Street == Streets.Preflop && streetData.Actions.All(a => a.Type == ActionTypes.Fold)) {
                        streetData.ActivePlayersCount++;
                    }
                }

                // The uncalled bet is the player's total bet minus the largest total of any other
                // player, folders included, floored at 0; for example, 30 against at most 10
                // leaves 20.
                foreach (PlayerInHand player in actualCurrentActionDatas.Values.Select(cad => cad.Player)) {
                    player.UncalledBet = Math.Max(0d, this.GetTotalBetInHand(player) - this.Players.Where(p => p != player).Max(p => this.GetTotalBetInHand(p))).RoundDeviation();
                    player.ReturnedBet = player.UncalledBet;

                    if (player.UncalledBet.IsAlmostZero()) {
                        continue;
                    }

                    // In these formats the reported pot won already contains the returned bet. On
                    // IPoker this applies only when the parse result says so and the hand is
                    // before a fixed cutoff, and on Pacific only for a BB walk that is not an
                    // automatic all-in.
                    bool potWonIncludesReturnedBet =
                        (this.IsLive && this.Room == Rooms.PokerMaster)
                        || this.HhFormatRoom == Rooms.PartyPoker
                        || (this.HhFormatRoom == Rooms.IPoker && this.ParseResult.PotWonIncludesReturnedBet.Value
                            && this.ParseResult.DatePlayed <= new DateTime(2017, 12, 4, 12, 0, 0))
                        || this.HhFormatRoom == Rooms.Winamax
                        || (this.HhFormatRoom == Rooms.Pacific && !this.SomebodyDidVip && !this.IsAutoAllinAfterBlinds && player.Position == Positions.BB);
                    if (!potWonIncludesReturnedBet) {
                        continue;
                    }

                    // The returned bet is taken out of the pot won only when that pot is positive
                    // and covers it.
                    if (player.PotWonAtSd.IsGreaterZero() && player.PotWonAtSd.IsGreaterOrEqual(player.UncalledBet)) {
                        player.PotWonAtSd = Math.Max(0d, player.PotWonAtSd - player.UncalledBet);
                    }
                }

                foreach (CurrentActionData currentActionData in actualCurrentActionDatas.Values) {
                    currentActionData.Player.StacksizeInBBDynamic = (currentActionData.Player.StacksizeDynamic / this.BBAmount).RoundDeviation();
                    // With several players left, the effective stack in BB is taken against the
                    // largest other street-start stack; a lone player uses their own stack.
                    currentActionData.Player.EffStacksizeInBBDynamic = actualCurrentActionDatas.Values.Count > 1
                        ? (Math.Min(
                               currentActionData.InitialStacksizeOnStreet,
                               actualCurrentActionDatas.Values.Where(cad => cad != currentActionData).Max(cad => cad.InitialStacksizeOnStreet)) / this.BBAmount).RoundDeviation()
                        : (currentActionData.InitialStacksizeOnStreet / this.BBAmount).RoundDeviation();

                    if (!this.HasHero || currentActionData.Player.IsHero) {
                        continue;
                    }

                    // The effective stack against the hero uses the hero's street-start stack
                    // while the hero is unfolded; once the hero has folded it is null.
                    currentActionData.Player.EffStacksizeVsHeroInBBDynamic = !this.HeroPlayer.IsFolded
                        ? (Math.Min(currentActionData.InitialStacksizeOnStreet, actualCurrentActionDatas[this.HeroPlayer.Nickname].InitialStacksizeOnStreet) / this.BBAmount).RoundDeviation()
                        : (double?) null;
                }

                // PlayersLeftCount counts the players still live at the end, and HasShowDown below
                // is true when more than one is left.
                this.PlayersLeftCount = actualCurrentActionDatas.Count;

                // When nobody put money in voluntarily and the hand was not an automatic all-in,
                // the blind or straddle player takes the pot uncontested.
                if (!this.SomebodyDidVip && !this.IsAutoAllinAfterBlinds) {
                    if (!HasStraddle) {
                        //hand bb walk 100% fold opportunity
                        this.PlayerOnBB.UncalledBet = this.SomebodyPostedBbOutOfQueue == true ? 0 : this.BBAmount - this.SBAmount;
                        // Without an out-of-queue BB, the BB player's uncalled amount is BB minus
                        // SB; for example, with SB 1 and BB 2 it is 1.
                        this.PlayerOnBB.PreflopActionFacing = PreflopActionFacing.AllFoldedToBB;
                        this.PlayerOnBB.LastActionStreet = Streets.Preflop;
                        // On Pacific, the BB player's pot won is their BB plus every out-of-queue
                        // BB and SB posted by others.
                        if (this.Room == Rooms.Pacific) {
                            this.PlayerOnBB.PotWonAtSd = this.PlayerOnBB.PostedBigBlindAmount + this.Players.NotEqual(this.PlayerOnBB).Count(pl => pl.PostedBigBlindOutOfQueue) * BBAmount +
                                                         this.Players.NotEqual(this.PlayerOnBB).Count(pl => pl.PostedSmallBlindOutOfQueue) * SBAmount;
                        }
                    } else {
                        // With a straddle, the straddle player gets back the part of the straddle
                        // above the BB.
                        this.PlayerOnStraddle.UncalledBet = this.Straddle - this.BBAmount;
                        this.PlayerOnStraddle.PreflopActionFacing = PreflopActionFacing.AllFoldedToStraddle;
                        this.PlayerOnStraddle.LastActionStreet = Streets.Preflop;
                    }
                }

                foreach (PlayerInHand playerInHand in this.Players) {
                    if (Room == Rooms.Pacific && this.IsAutoAllinAfterBlinds) {
                        // Pacific automatic all-ins ignore the uncalled bet; every other hand
                        // returns it. For example, starting at 100, investing 30 with 10 returned
                        // and winning 45 ends at 100 − 20 + 45 = 125.
                        playerInHand.StacksizeOnHandsEnd = (playerInHand.InitialStacksize - playerInHand.InvestmentInHand + playerInHand.PotWonAtSd).Rounded(2);
                    } else {
                        playerInHand.StacksizeOnHandsEnd = (playerInHand.InitialStacksize - (playerInHand.InvestmentInHand - playerInHand.UncalledBet) + playerInHand.PotWonAtSd).Rounded(2);
                    }

                    // Tournament stacks carry over unchanged. In cash games the estimate is taken
                    // from a reference stack, which is the cap or
                    // GetNearestStackStrategyStacksize.
                    if (IsTourney) {
                        playerInHand.EstimatedInitialStackInNextHand = playerInHand.StacksizeOnHandsEnd;
                    } else {
                        double referenceStack = IsCap ? this.CapAmount : this.GetNearestStackStrategyStacksize(playerInHand.InitialStacksize);

                        // A busted player, or one who started at or above the reference and
                        // dropped below it, is estimated back at the reference; otherwise the end
                        // stack is kept. With a reference of 100, a 100 → 60 hand estimates 100,
                        // and 80 → 60 estimates 60.
                        if (playerInHand.StacksizeOnHandsEnd.IsAlmostZero()) {
                            playerInHand.EstimatedInitialStackInNextHand = referenceStack;
                        } else {
                            if (playerInHand.InitialStacksize < referenceStack) {
                                playerInHand.EstimatedInitialStackInNextHand = playerInHand.StacksizeOnHandsEnd;
                            } else if (playerInHand.StacksizeOnHandsEnd >= referenceStack) {
                                playerInHand.EstimatedInitialStackInNextHand = playerInHand.StacksizeOnHandsEnd;
                            } else if (playerInHand.StacksizeOnHandsEnd < referenceStack && playerInHand.InitialStacksize >= referenceStack) {
                                playerInHand.EstimatedInitialStackInNextHand = referenceStack;
                            }
                        }
                    }

                    playerInHand.EstimatedInitialStackInNextHandInBB =
                        (playerInHand.EstimatedInitialStackInNextHand / this.BBAmount).RoundDeviation();
                    playerInHand.EstimatedInitialStackInNextHandInM =
                        (playerInHand.EstimatedInitialStackInNextHand / M).RoundDeviation();

                    // A player counts as a winner only when the end stack exceeds the start stack;
                    // breaking even does not count.
                    playerInHand.IsWinner = playerInHand.InitialStacksize < playerInHand.StacksizeOnHandsEnd;

                    playerInHand.IsReg = this.DicNickname_IsReg[playerInHand.Nickname];

                    // The fish flags are set only for the BB and SB seats.
                    if (playerInHand.IsReg == false) {
                        if (playerInHand.Position == Positions.BB) {
                            this.IsFishOnBb = true;
                        } else if (playerInHand.Position == Positions.SB) {
                            this.IsFishOnSb = true;
                        }
                    }

                    // The hero, and every player when there is no hero, skips the comparisons
                    // against the hero.
                    if (!this.HasHero || playerInHand.IsHero)
                        continue;

                    playerInHand.IsInPositionToHero =
                        playerInHand.Position.IsInPosition(this.HeroPosition, this.ActivePlayersCount, HasStraddle);
                    playerInHand.IsInPosistionToHeroPreflop =
                        playerInHand.Position.IsInPositionPreflop(this.HeroPosition, HasStraddle);

                    // The effective starting stack against the hero has the ante taken off; for
                    // example, 60 against a hero with 200 and an ante of 1 gives 59.
                    playerInHand.EffInitialStackVsHero =
                        (Math.Min(this.HeroPlayer.InitialStacksize, playerInHand.InitialStacksize) - Ante).RoundDeviation();

                    playerInHand.EffInitialStackVsHeroInBB =
                        (playerInHand.EffInitialStackVsHero / this.BBAmount).RoundDeviation();
                    playerInHand.EffInitialStackVsHeroInM = (playerInHand.EffInitialStackVsHero / this.M).RoundDeviation();
                }

                // In tournaments, only players with a positive estimated stack count for the next
                // hand; in cash games all players count.
                this.EstimatedActivePlayersCountInNextHand = this.IsTourney ? this.Players.Count(p => p.EstimatedInitialStackInNextHand > 0) : this.Players.Count;

                double totalMainPotWon = 0, totalInvested = 0;
                int allinsOnStreetCount = 0;
                Streets allinStreet = Streets.Preflop;
                foreach (PlayerInHand playerInHand in this.Players) {
                    // Next-hand positions are advanced here only when nobody busts; otherwise the
                    // tournament block below reassigns them.
                    if (this.EstimatedActivePlayersCountInNextHand == this.Players.Count) {
                        playerInHand.EstimatedPositionInNextHand = playerInHand.Position.GetNextPosition(this.EstimatedActivePlayersCountInNextHand, HasStraddle);
                    }

                    // The effective starting stack is the smaller of the player's stack and the
                    // largest other stack, minus the ante.
                    playerInHand.EffInitialStacksize = (Math.Min(playerInHand.InitialStacksize, this.Players.Where(p => p != playerInHand).Max(p => p.InitialStacksize)) - Ante).RoundDeviation();
                    playerInHand.EffInitialStacksizeInBB = (playerInHand.EffInitialStacksize / this.BBAmount).RoundDeviation();
                    playerInHand.EffInitialStacksizeInM = (playerInHand.EffInitialStacksize / this.M).RoundDeviation();

                    // The BB is skipped; the other players compare against players whose Position
                    // value is lower than their own.
                    if (playerInHand.Position != Positions.BB) {
                        playerInHand.EffStackAmongNextPlayers = (Math.Min(playerInHand.InitialStacksize, this.Players.Where(p => p.Position < playerInHand.Position).Max(p => p.InitialStacksize)) - Ante).RoundDeviation();
                        playerInHand.EffStackAmongNextPlayersInBB = (playerInHand.EffStackAmongNextPlayers / this.BBAmount).RoundDeviation();
                        playerInHand.EffStackAmongNextPlayersInM = (playerInHand.EffStackAmongNextPlayers / this.M).RoundDeviation();
                    }

                    // This value has the ante taken out, and the BB and M figures below are taken
                    // from it.
                    playerInHand.EstimatedEffInitialStackInNextHand = Math.Min(playerInHand.EstimatedInitialStackInNextHand, this.Players.NotEqual(playerInHand).Max(p => p.EstimatedInitialStackInNextHand)) - Ante;
                    playerInHand.EstimatedEffInitialStackInNextHandInBB = (playerInHand.EstimatedEffInitialStackInNextHand / this.BBAmount).RoundDeviation();
                    playerInHand.EstimatedEffInitialStackInNextHandInM = (playerInHand.EstimatedEffInitialStackInNextHand / this.M).RoundDeviation();

                    // These totals give the rake fallback further below.
                    totalMainPotWon += playerInHand.PotWonAtSd;
                    totalInvested += playerInHand.InvestmentInHand - playerInHand.UncalledBet;

                    // allinsOnStreetCount counts unfolded players with no all-in street and stops
                    // once it passes 1; allinStreet keeps the latest all-in street among unfolded
                    // all-in players.
                    if (playerInHand.IsFolded || allinsOnStreetCount > 1) {
                        continue;
                    }

                    if (playerInHand.AllinStreet == null) {
                        allinsOnStreetCount++;
                        continue;
                    }

                    if (playerInHand.AllinStreet.Value > allinStreet) {
                        allinStreet = playerInHand.AllinStreet.Value;
                    }
                }

                // Uses the parsed rake when there is one; otherwise the rake is the money invested
                // minus the money won, for example 100 − 97 = 3.
                double totalRake = this.ParseResult?.Rake ?? totalInvested - totalMainPotWon;

                // In non-dynamic tournament hands where someone busts, next-hand positions are
                // rebuilt from the surviving players in the same way as above, counting from the
                // SB player: two seats on, or one heads-up.
                if (EstimatedActivePlayersCountInNextHand != this.Players.Count && this.IsTourney && !this.IsDynamic) {
                    var stackedPlayers = this.Players.Where(p => p.EstimatedInitialStackInNextHand.IsGreaterZero()).ToList();
                    if (EstimatedActivePlayersCountInNextHand >= 2) {
                        var sb = this.FindPlayerOnSmallBlind();
                        sb.EstimatedPositionInNextHand = EstimatedActivePlayersCountInNextHand == 2 ? Positions.SB : Positions.BTN;
                        var stdPos = stackedPlayers.IndexOf(sb) + (EstimatedActivePlayersCountInNextHand == 2 ? 1 : 2);
                        if (stdPos >= stackedPlayers.Count) {
                            stdPos -= stackedPlayers.Count;
                        }
                        for (var i = 0; i < stackedPlayers.Count; i++) {
                            stackedPlayers[i].EstimatedPositionInNextHand =
                                (Positions) (stdPos - i >= 0 ? 1 << stdPos - i : 1 << stackedPlayers.Count + stdPos - i);
                        }
                    }

                    // In tournaments that are not shootouts, busted players sorted by Position
                    // receive the places after the survivors; with 3 survivors and 2 busted, they
                    // take places 4 and 5.
                    if (!this.TournamentInfo.IsShootout) {
                        var busted = this.Players.Where(p => !p.EstimatedInitialStackInNextHand.IsGreaterZero()).ToList();
                        if (busted.Count > 0) {
                            if (busted.Count > 1) {
                                busted.SortBy(p => p.Position);
                            }

                            for (int i = 0; i < busted.Count; i++) {
                                int pl = stackedPlayers.Count() + i + 1;
                                PlayerInHand bustedPlayer = busted[i];
                                bustedPlayer.TournamentInfo.Place = pl;
                                // A prize not already set is the percentage for the place times
                                // TableSize times the buy-in without bounty.
                                if (bustedPlayer.TournamentInfo.Prize.IsAlmostZero()) {
                                    bustedPlayer.TournamentInfo.Prize =
                                        (TournamentStructureProvider.GetPrizePercentage(this.Room, this.TournamentInfo, pl) *
                                         this.TableSize * this.TournamentInfo.BuyInWithoutBounty).Rounded(2);
                                }

                                bustedPlayer.TournamentInfo.LeftTournament = true;
                                // The player placed second receives the tournament bounty as well.
                                if (pl == 2 && this.TournamentInfo.HasBounty) {
                                    bustedPlayer.TournamentInfo.Bounty += this.TournamentInfo.Bounty.Value;
                                }
                            }
                        }

                        // A single survivor takes first place, the bounty and the first-place
                        // prize, and is marked as having left the tournament.
                        if (stackedPlayers.Count == 1) {
                            var last = stackedPlayers[0];

                            last.TournamentInfo.Place = 1;
                            if (this.TournamentInfo.HasBounty) {
                                last.TournamentInfo.Bounty += this.TournamentInfo.Bounty.Value;
                            }

                            if (last.TournamentInfo.Prize.IsAlmostZero()) {
                                last.TournamentInfo.Prize =
                                    (TournamentStructureProvider.GetPrizePercentage(this.Room, this.TournamentInfo, 1) *
                                     this.TableSize * this.TournamentInfo.BuyInWithoutBounty).RoundDeviation();
                            }

                            last.TournamentInfo.LeftTournament = true;
                        }
                    }
                }

                List<ActionInHand> currentStreetActions =
                    this.StreetDatas.SelectMany(s => s.Actions).ToList();

                // Every action from every street, flattened in street order, is given its link to
                // the next action of a villain who has put money in.
                foreach (ActionInHand gre in currentStreetActions) {
                    gre.NextVpipedVillainsAction = this.GetNextVpipedVillainAction(gre, currentStreetActions);
                }

                this.HasShowDown = this.PlayersLeftCount > 1;

                int bustedPlayers = 0;
                double totalInvestmentInHand = 0;
                foreach (PlayerInHand playerInHand in this.Players) {
                    playerInHand.IsInPositionToHeroInNextHand
                            = playerInHand.EstimatedPositionInNextHand.IsInPosition(
                                this.HerosPositionInNextHand,
                                this.EstimatedActivePlayersCountInNextHand,
                                HasStraddle);
                    // Next-hand preflop position relative to the hero is a plain enum comparison,
                    // where a lower value counts as in position.
                    playerInHand.IsInPosistionToHeroPreflopNextHand =
                        playerInHand.EstimatedPositionInNextHand < this.HerosPositionInNextHand;
                    playerInHand.WentToSd = HasShowDown && !playerInHand.FoldedBeforeShowdown;
                    // On PokerMaster, reaching showdown also requires having put money in, or
                    // having posted the BB when there was no open raise.
                    if (Room == Rooms.PokerMaster && playerInHand.WentToSd) {
                        playerInHand.WentToSd = playerInHand.DidVpip || ((playerInHand.PostedBigBlindFirst || playerInHand.PostedBigBlindOutOfQueue) && !openRaise);
                    }

                    // A negative pot won throws; the catch below wraps it like any other error.
                    if (playerInHand.PotWonAtSd.IsLessZero()) {
                        throw new InvalidHandDataException(
                            $"Player {playerInHand.Nickname} won at showdown negative pot = {playerInHand.PotWonAtSd}", null);
                    }

                    this.FinalPotSizeInBB += playerInHand.PotWonAtSd / this.BBAmount;
                    this.FinalPotSize += playerInHand.PotWonAtSd;

                    // A player whose end stack is below 0.001 counts as busted.
                    if (playerInHand.StacksizeOnHandsEnd < 0.001) {
                        ++bustedPlayers;
                    }

                    if (this.HasRake) {
                        // Rake is split in proportion to pot won; with a total rake of 3 and 97
                        // won in total, a player who won 48.5 pays 1.5. When the total won is
                        // zero, nobody pays.
                        playerInHand.RakePaid = totalMainPotWon.IsAlmostZero() ? 0 : (playerInHand.PotWonAtSd / totalMainPotWon * totalRake).RoundDeviation();
                        this.Rake += playerInHand.RakePaid;
                    }

                    // AmountWonInHand is left untouched for WPN-format hands without a Converter,
                    // except on PokerMaster.
                    if (!(this.HhFormatRoom == Rooms.WinningPokerNetwork && Converter == null && Room != Rooms.PokerMaster)) {
                        if (Room == Rooms.Pacific && this.IsAutoAllinAfterBlinds) {
                            playerInHand.AmountWonInHand = (playerInHand.PotWonAtSd - playerInHand.InvestmentInHand).RoundDeviation();
                        } else if (Room == Rooms.Pacific && !SomebodyDidVip && playerInHand.Position == Positions.BB) {
                            // On Pacific, a BB walk wins exactly the SB.
                            playerInHand.AmountWonInHand = SBAmount;
                        } else if (Room == Rooms.PokerMaster && playerInHand.AmountWonInHand.IsGreaterZero()) {
                            //set in PokerMaster line from left list
                        } else {
                            // The default result is the pot won minus the investment net of the
                            // returned bet; for example, investing 30, getting 10 back and winning
                            // 45 gives 25.
                            playerInHand.AmountWonInHand = (playerInHand.PotWonAtSd - (playerInHand.InvestmentInHand - playerInHand.ReturnedBet)).RoundDeviation();
                        }
                    }

                    // totalInvestmentInHand sums EffInvestmentInHand and is the base for the rake
                    // shares below.
                    totalInvestmentInHand += playerInHand.EffInvestmentInHand;

                    // When exactly one unfolded player never went all-in, that player inherits the
                    // latest all-in street.
                    if (allinsOnStreetCount == 1) {
                        if (playerInHand.AllinStreet == null) {
                            playerInHand.AllinStreet = allinStreet;
                        }
                    }

                    // Dynamic hands do not build per-street action rows.
                    if (IsDynamic == true)
                        continue;
                    playerInHand.PreflopActionRow = playerInHand.GetActionStamp(Streets.Preflop).ToPreflopActionRow();

                    playerInHand.FlopActionRow = playerInHand.GetActionStamp(Streets.Flop).ToPostflopActionRow();

                    playerInHand.TurnActionRow = playerInHand.GetActionStamp(Streets.Turn).ToPostflopActionRow();

                    playerInHand.RiverActionRow = playerInHand.GetActionStamp(Streets.River).ToPostflopActionRow();
                }

                FinalPotSizeInBB = FinalPotSizeInBB.RoundDeviation();
                FinalPotSize = FinalPotSize.RoundDeviation();

                // This count removes players busted by end stack, unlike the count above, which
                // removes players by their estimated next-hand stack.
                this.EstimatedPlayersCountInNextHand = this.IsTourney ? this.Players.Count - bustedPlayers : this.Players.Count;

                // Applies only when the configured hero invested something; players who invested
                // nothing are skipped.
                if (!IsDynamic && HeroPlayerByConfig != null && HeroPlayerByConfig.InvestmentInHand > 0d) {
                    foreach (PlayerInHand playerInHand in this.Players) {
                        if (playerInHand.IsHero) {
                            continue;
                        }
                        if (playerInHand.InvestmentInHand <= 0)
                            continue;

                        // Each side's rake-reduced investment is weighted by the other side's
                        // share of the final pot; with no rake, hero 50 and villain 50 invested,
                        // and the villain winning all 100, the result is 50 × 1 − 50 × 0 = 50.
                        playerInHand.AmountWonFromHero = ((this.HeroPlayerByConfig.EffInvestmentInHand - (this.Rake * this.HeroPlayerByConfig.EffInvestmentInHand / totalInvestmentInHand)) *
                                                          playerInHand.PotWonAtSd /
                                                          FinalPotSize -
                                                          (playerInHand.EffInvestmentInHand - (this.Rake * playerInHand.EffInvestmentInHand / totalInvestmentInHand)) *
                                                          this.HeroPlayerByConfig.PotWonAtSd /
                                                          FinalPotSize).Rounded(2);
                    }
                }

                if (IsDynamic == false) {
                    // All-in equity is computed only for non-dynamic hands that reached showdown
                    // with a player for whom IsXPercenter holds.
                    HasAllinComparison = HasShowDown && this.Players.Any(p => p.IsXPercenter());
                    if (HasAllinComparison) {
                        // Streets that end with an Allin action take the final pot as their
                        // initial pot.
                        foreach (var street in StreetDatas.Where(sd => sd.Actions.Count > 0 && sd.Actions.Last().Type == ActionTypes.Allin)) {
                            street.InitialPot = FinalPotSize;
                            street.InitialPotInBB = FinalPotSizeInBB;
                        }

                        var showdownPlayers = this.Players.Where(p => p.IsWinner || p.IsLooser).ToList();

                        // Equity needs known pocket cards for every winner and loser; otherwise
                        // the whole calculation is skipped.
                        if (showdownPlayers.All(p => p.PocketCards != null && p.PocketCards.Cards.Count > 0)) {
                            var sidePots = new List<SidePotData>();

                            var postedBlindsOutOfQueue = this.Players.Sum(p => p.PostedBlindAmount);

                            foreach (var gamblerPlayer in showdownPlayers) {
                                // A player's maximum winnable pot is each player's investment
                                // capped at their own, plus the blinds posted out of queue, minus
                                // a share of the rake rounded to cents; for example, 40 against
                                // 100 and 20 gives 40 + 40 + 20 = 100.
                                double potToCheckForAllin = (this.Players.Sum(p => Math.Min(p.EffInvestmentInHand, gamblerPlayer.EffInvestmentInHand)) + postedBlindsOutOfQueue).RoundDeviation();
                                if (HasRake) {
                                    double rake = (Rake * potToCheckForAllin / FinalPotSize).RoundDeviation();
                                    rake = rake < 0.01 ? 0 : Math.Round(rake, 2);
                                    potToCheckForAllin -= rake;
                                }
                                gamblerPlayer.MaxPotToWin = potToCheckForAllin;
                            }

                            // The showdown players are sorted by ascending maximum pot, so each
                            // new side pot covers only the amount above the previous ones.
                            showdownPlayers.SortBy(p => p.MaxPotToWin);

                            // A player whose maximum exceeds the pots so far opens a new pot for
                            // the excess and joins all pots. A player with nothing uncovered joins
                            // each pot while the running total stays within their maximum,
                            // allowing 0.01 of tolerance. For example, maxima of 60, 150 and 150
                            // give a pot of 60 for all three and a pot of 90 for the last two.
                            foreach (var gamblerPlayer in showdownPlayers) {
                                double uncoveredPot = (gamblerPlayer.MaxPotToWin - sidePots.Sum(sp => sp.PotSize)).RoundDeviation();
                                if (uncoveredPot > 0.01) {
                                    sidePots.Add(new SidePotData() {
                                        PotSize = uncoveredPot,
                                        Pretenders = new List<string>()
                                    });
                                    sidePots.ForEach(sp => sp.Pretenders.Add(gamblerPlayer.Nickname));
                                } else {
                                    double potWonDeviation = 0;
                                    foreach (var sd in sidePots) {
                                        potWonDeviation += sd.PotSize;
                                        if (gamblerPlayer.MaxPotToWin > potWonDeviation || Math.Abs(potWonDeviation - gamblerPlayer.MaxPotToWin) < 0.01) {
                                            sd.Pretenders.Add(gamblerPlayer.Nickname);
                                        } else {
                                            break;
                                        }
                                    }
                                }
                            }

                            foreach (var sidePot in sidePots) {
                                int boardCardsCount = sidePot.Pretenders.Select(pr => this.FindPlayer(pr).AllinStreet).Where(s => s != null)
                                    .MinOrDefault(s => (int) s.Value);
                                // The earliest all-in street among a pot's claimants, used as an
                                // int, is the number of board cards taken at two characters each;
                                // a count of 0 gives no board.
                                sidePot.Board = boardCardsCount == 0 ? null : this.Board.Substring(0, boardCardsCount * 2);
                                sidePot.BoardCards = sidePot.Board?.ReadCards();
                            }

                            var allinEvResult = this.IsOmaha
                                ? AllinEvHelperNew.CalculateAllinEvOmaha(showdownPlayers.Select(p => new AllinEvPlayerData(p)).ToList(), sidePots)
                                : AllinEvHelperNew.CalculateAllinEvHoldem(showdownPlayers.Select(p => new AllinEvPlayerData(p)).ToList(), sidePots);
                            // Only winners receive equity figures, and the difference is taken
                            // against the pot actually won; First throws if the result has no
                            // entry for a winner.
                            foreach (var winner in showdownPlayers.Where(p => p.IsWinner)) {
                                var playerWillGet = allinEvResult.First(x => x.PlrSid == winner.Nickname);

                                winner.AllInEvInHand = playerWillGet.AllinEv;
                                winner.AllInEvDiff = playerWillGet.AllinEv - winner.PotWonAtSd;

                                winner.WinAllInChance = playerWillGet.WinChance;
                            }

                            showdownPlayers.ForEach(CalcEvInBbAndClassifyPlayer);
                        }
                    }
                }
            } catch (LoadingBaseStatsException) {
                // LoadingBaseStatsException passes through unchanged, without being wrapped or
                // logged.
                throw;
            } catch (Exception ex) {
                // Every other error is wrapped together with this hand, logged once as a warning,
                // and rethrown.
                var processingException = new HandProcessingException(this, ex);
                Logger.Main.LogExceptionUnique("in Process", processingException, null, Level.Warning);
                throw processingException;
            }

            // Returns the same instance, so callers can chain the call.
            return this;
        }
        #endregion
    }
}
