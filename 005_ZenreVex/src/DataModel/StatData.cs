/*
 * Accumulates poker stat counters. Update takes one CheckFilterData per player-hand and adds to
 * case and opportunity counts, win and showdown counts, and vs-hero counts. It also keeps a
 * running mean and standard deviation of action profit and fills sub-collections created on
 * demand: preflop and postflop diagrams, board groups, next actions and bet sizing. AddData merges
 * another StatData into this one, pairing list entries by HeroId or BoardGroupId and cloning
 * anything this instance lacks, while Clone makes a deep copy that can be edited on its own. The
 * StatValue properties and StatValueDouble turn the counters into ratios, and the ProtoBuf tags
 * define the stored form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.DataView;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// ProtoBuf matches fields by tag number, so changing or reusing a tag makes stored data load
    /// into the wrong field.
    /// </summary>
    [ProtoContract]
    public class StatData
    {
        /// <summary>
        /// Hands where the action was taken (HitCaseOpp.Case); it is the numerator of StatValue and
        /// the weight used when merging profit averages.
        /// </summary>
        [ProtoMember(1)]
        public int Cases;

        /// <summary>
        /// Hands where the action was possible; Update returns early without an opportunity, so
        /// each case it counts is also counted here.
        /// </summary>
        [ProtoMember(2)]
        public int Opportunities;

        /// <summary>
        /// Created by GetPreflopDiagramData on first use; stays null until a preflop hand is added,
        /// merged or deserialized.
        /// </summary>
        [ProtoMember(3)]
        public PreflopDiagramDataMemoryLight PreflopDiagramData;

        [ProtoMember(4)]
        public PostflopDiagramDataMemoryLight PostflopDiagramData;

        /// <summary>
        /// Totals over hands flagged IsVsHero, summed over all heroes; per-hero splits live in
        /// StatVsHeroDatas.
        /// </summary>
        [ProtoMember(5)]
        public int VsHeroCases;

        [ProtoMember(6)]
        public int VsHeroOpps;

        /// <summary>
        /// One entry per board group, found by BoardGroupId in Update and AddData; each keeps its
        /// own ushort cases, opportunities and profit.
        /// </summary>
        [ProtoMember(8)]
        public List<BoardGroupStatData> BoardStatDatas;

        [ProtoMember(9)]
        public NextActionStatDataSet NextActionsStatDatas;

        /// <summary>
        /// WonHandCases, WentToSdCases and WonHandAtSdCases are counted only on case hands: won,
        /// reached showdown, and both.
        /// </summary>
        [ProtoMember(10)]
        public int WonHandCases;

        [ProtoMember(11)]
        public int WentToSdCases;

        [ProtoMember(12)]
        public int WonHandAtSdCases;

        [ProtoMember(13)]
        public BetSizingDataSet BetSizingDataSet;

        /// <summary>
        /// Plain sum of action profit over case hands with a hited action, including those whose
        /// action type is Null.
        /// </summary>
        [ProtoMember(14)]
        public float ActionProfit;

        /// <summary>
        /// Running mean updated in Update only for non-Null action types, and merged in AddData
        /// weighted by Cases.
        /// </summary>
        [ProtoMember(15)]
        public float ActionProfitAverage;

        /// <summary>
        /// Population standard deviation paired with ActionProfitAverage, updated online so
        /// individual profits need not be stored.
        /// </summary>
        [ProtoMember(16)]
        public float ActionProfitDispersion;

        /// <summary>
        /// Sum of amounts won on case hands.
        /// </summary>
        [ProtoMember(17)]
        public float AmountWon { get; set; }

        /// <summary>
        /// Per-hero counters; IncrementVsHeroStat and AddData keep at most one entry per HeroId.
        /// </summary>
        [ProtoMember(18)]
        public List<StatVsHeroData> StatVsHeroDatas;

        /// <summary>
        /// Deep copy: counters are copied, each sub-object is replaced by its own Clone and each
        /// list is rebuilt through the selector passed to ToList, so the copy can be changed or
        /// merged without touching this instance. Null parts stay null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatData Clone()
        {
            StatData item = new StatData()
            {
                Cases = this.Cases,
                Opportunities = this.Opportunities,
                PreflopDiagramData = PreflopDiagramData?.Clone(),
                PostflopDiagramData = PostflopDiagramData?.Clone(),
                VsHeroCases = this.VsHeroCases,
                VsHeroOpps = this.VsHeroOpps,
                BoardStatDatas = BoardStatDatas?.ToList(x => x.Clone()),
                NextActionsStatDatas = NextActionsStatDatas?.Clone(),
                WonHandCases = this.WonHandCases,
                WentToSdCases = this.WentToSdCases,
                WonHandAtSdCases = this.WonHandAtSdCases,
                BetSizingDataSet = BetSizingDataSet?.Clone(),
                ActionProfit = ActionProfit,
                ActionProfitAverage = ActionProfitAverage,
                ActionProfitDispersion = ActionProfitDispersion,
                AmountWon = AmountWon,
                StatVsHeroDatas = StatVsHeroDatas?.ToList(x => x.Clone()),
            };

            return item;
        }


        /// <summary>
        /// Merges statData into this instance in place and returns this; statData is not changed,
        /// and parts this instance lacks are cloned rather than shared.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatData AddData(StatData statData)
        {
            // Profit and amount sums merge by plain addition, even when neither side has cases.
            ActionProfit += statData.ActionProfit;
            AmountWon += statData.AmountWon;

            // Skips the mean and deviation merge when both sides have no cases, which would divide
            // by zero. It has to run before Cases is summed below, since both old counts are the
            // weights. Example: 2 cases averaging 10 with deviation 0 merged with 2 cases
            // averaging 20 with deviation 0 gives avgAvg 15 and deviation 5.
            if (statData.Cases + Cases > 0)
            {
                // https://math.stackexchange.com/questions/231187/find-mean-and-standard-deviation-for-two-groups-together
                // https://stats.stackexchange.com/questions/55999/is-it-possible-to-find-the-combined-standard-deviation

                // ** This merges StdDev of two populations and does not break down for
                //  very different size of populations
                float avgAvg = ((statData.ActionProfitAverage * statData.Cases) + (ActionProfitAverage * Cases)) / (statData.Cases + Cases);

                // The deviation needs both old averages, so ActionProfitAverage is overwritten
                // only after this call.
                ActionProfitDispersion = CombinedStandardDeviation(ActionProfitDispersion, ActionProfitAverage, Cases,
                    statData.ActionProfitDispersion, statData.ActionProfitAverage, statData.Cases, avgAvg);

                ActionProfitAverage = avgAvg;
            }

            Cases += statData.Cases;
            Opportunities += statData.Opportunities;
            VsHeroCases += statData.VsHeroCases;
            VsHeroOpps += statData.VsHeroOpps;
            WonHandCases += statData.WonHandCases;
            WentToSdCases += statData.WentToSdCases;
            WonHandAtSdCases += statData.WonHandAtSdCases;

            // With no list yet, every incoming entry is cloned so later increments here never
            // write into statData.
            if (statData.StatVsHeroDatas != null)
            {
                if (this.StatVsHeroDatas == null)
                {
                    this.StatVsHeroDatas = statData.StatVsHeroDatas.ToList(x => x.Clone());
                }
                else
                {
                    foreach (StatVsHeroData other in statData.StatVsHeroDatas)
                    {
                        // Linear search by HeroId; a hero missing here is appended as a clone, an
                        // existing one is incremented in place.
                        StatVsHeroData mine = StatVsHeroDatas.FirstOrDefault(x => x.HeroId == other.HeroId);
                        if (mine == null)
                        {
                            StatVsHeroDatas.Add(other.Clone());
                        }
                        else
                        {
                            mine.Increment(other);
                        }
                    }
                }
            }
            // Diagrams follow the same rule: clone when absent, otherwise the diagram merges the
            // other one through its own AddData.
            if (statData.PreflopDiagramData != null)
            {
                if (this.PreflopDiagramData == null)
                {
                    this.PreflopDiagramData = statData.PreflopDiagramData.Clone();
                }
                else
                {
                    this.PreflopDiagramData.AddData(statData.PreflopDiagramData);
                }
            }
            if (statData.PostflopDiagramData != null)
            {
                if (this.PostflopDiagramData == null)
                {
                    this.PostflopDiagramData = statData.PostflopDiagramData.Clone();
                }
                else
                {
                    this.PostflopDiagramData.AddData(statData.PostflopDiagramData);
                }
            }

            if (statData.BoardStatDatas != null)
            {
                if (BoardStatDatas == null)
                {
                    // Entries are cloned for the same reason as the vs-hero list.
                    BoardStatDatas = statData.BoardStatDatas.Select(x => x.Clone()).ToList();
                }
                else
                {
                    foreach (var otherBoardStatData in statData.BoardStatDatas)
                    {
                        // Entries pair by BoardGroupId; unmatched groups are appended, matched
                        // ones merged.
                        var boardStatData = BoardStatDatas.FirstOrDefault(x => x.BoardGroupId == otherBoardStatData.BoardGroupId);
                        if (boardStatData == null)
                        {
                            BoardStatDatas.Add(otherBoardStatData.Clone());
                        }
                        else
                        {
                            boardStatData.AddData(otherBoardStatData);
                        }
                    }
                }
            }

            // Next-action and bet-sizing sets use the same clone-or-merge rule.
            if(statData.NextActionsStatDatas != null)
            {
                if (NextActionsStatDatas == null)
                {
                    NextActionsStatDatas = statData.NextActionsStatDatas.Clone();
                }
                else
                {
                    NextActionsStatDatas.AddData(statData.NextActionsStatDatas);
                }
            }

            if (statData.BetSizingDataSet != null)
            {
                if (this.BetSizingDataSet == null)
                {
                    this.BetSizingDataSet = statData.BetSizingDataSet.Clone();
                }
                else
                {
                    this.BetSizingDataSet.AddData(statData.BetSizingDataSet);
                }
            }

            return this;
        }

        //Increment variables used in expressions
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatData IncrementExpressionsVariables(StatData statData)
        {
            // Only the seven integer counters are summed; profit figures, diagrams, board groups
            // and the other sets are left as they are.
            Cases += statData.Cases;
            Opportunities += statData.Opportunities;
            VsHeroCases += statData.VsHeroCases;
            VsHeroOpps += statData.VsHeroOpps;
            WonHandCases += statData.WonHandCases;
            WentToSdCases += statData.WentToSdCases;
            WonHandAtSdCases += statData.WonHandAtSdCases;

            return this;
        }

        /// <summary>
        /// Folds one player-hand evaluation into the totals and returns this. The running profit
        /// mean and deviation depend on Cases still holding the pre-hand count, which is why
        /// IncrementCasesOpportunities runs last.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatData Update(CheckFilterData checkData, bool insert= true, bool allowDuplicatesInDiagram = false)
        {
            // A hand with no opportunity changes nothing, not even AmountWon.
            if (!checkData.HitCaseOpp.Opp)
            {
                return this;
            }

            if (checkData.HitCaseOpp.Case)
            {
                AmountWon += (float)checkData.AmountWon;
            }

            // Profit, diagram, board, next-action, bet-sizing and vs-hero updates all need a hited
            // action; the won and showdown counters and the case and opportunity counts below do
            // not.
            if (checkData.HitedAction != null)
            {
                if (checkData.HitCaseOpp.Case)
                {
                    ActionProfit += (float)checkData.ActionProfit;
                    if (checkData.HitedAction.Type != ActionTypes.Null)
                    {
                        // No earlier cases: the mean is seeded with ActionProfit, which on a fresh
                        // instance equals this hand's profit, and the deviation starts at 0.
                        if (Cases == 0)
                        {
                            ActionProfitAverage = ActionProfit;
                            ActionProfitDispersion = 0;
                        }
                        else
                        {
                            // Online update with count equal to Cases before this hand; the helper
                            // writes the new mean through the out parameter. Example: Cases 1,
                            // mean 10, deviation 0, profit 20 gives mean 15 and deviation 5.
                            ActionProfitDispersion = StandardDeviationOnlineHelper(ActionProfitDispersion, Cases, checkData.ActionProfit, ActionProfitAverage, out ActionProfitAverage);
                        }
                    }
                }

                // Preflop diagrams take Hold'em hands with known hole cards and a non-Null action.
                // A non-case hand enters only when the hero's last action in the filter differs
                // from the hited action and the filter builds a second diagram.
                if (checkData.IsPreflopFilter &&
                    checkData.Hand.IsTexasHoldem &&
                    checkData.PlayerInHand.IsCardsKnown &&
                    checkData.HitedActionType != ActionTypes.Null &&
                    (checkData.HitCaseOpp.Case ||
                        (checkData.LastHerosActionTypeInFilter != null &&
                        checkData.LastHerosActionTypeInFilter != checkData.HitedActionType)) &&
                    (checkData.HitCaseOpp.Case || checkData.Filter.BuildSecondDiagram))
                {
                    // Ids of sizing options hit as a case, plus every fold or call option id
                    // whether hit or not. The hand is added once per id, or once with id 0 when
                    // the list is empty.
                    var betSizingOptionsIds = checkData.BetSizingData.Where(x => x.Case || x.BetSizingOption.ActionType == ActionTypes.Fold || x.BetSizingOption.ActionType == ActionTypes.Call).Select(x => x.Id);
                    var action = new Action<int>(delegate (int id)
                    {
                        // Passes the hand id, whether the action was a raise, the sizing id, the
                        // profit, whether the next villain action was a raise or bet, the hero id
                        // and the date hashed by ToDateHash.
                        GetPreflopDiagramData().AddHand(checkData.PlayerInHand.PocketCardsHoldem, checkData.Hand.IdInDatabase, insert, checkData.IsVsHero,
                            checkData.Hand.DatePlayed.ToDateHash(), checkData.HitedActionType == ActionTypes.Raise, id, checkData.ActionProfit,
                            checkData.NextVillainsActionType == ActionTypes.Raise || checkData.NextVillainsActionType == ActionTypes.Bet,
                            checkData.HeroId, allowDuplicatesInDiagram);
                    });

                    if (betSizingOptionsIds.Any())
                    {
                        foreach (int id in betSizingOptionsIds)
                        {
                            action.Invoke(id);
                        }
                    }
                    else
                    {
                        action.Invoke(0);
                    }
                }

                // Preflop raise and call counters move for every preflop hand reaching here, case
                // or not; the raise counter moves only when a raise was possible or made.
                if (checkData.IsPreflopFilter)
                {
                    if (checkData.HitedAction.IsRaisePossible || checkData.HitedAction.Type == ActionTypes.Raise)
                    {
                        GetPreflopDiagramData().IncrementRaiseStat(checkData.HitedAction.Type == ActionTypes.Raise, true);
                    }
                    GetPreflopDiagramData().IncrementCallStat(checkData.HitedAction.Type == ActionTypes.Call, true);
                }

                // Postflop diagrams need hited hand groups and Hit; unlike preflop, only sizing
                // ids hit as cases count, with 0 used when there are none.
                if (!checkData.IsPreflopFilter && checkData.HitedGroups != null && checkData.HitCaseOpp.Hit)
                {
                    var betSizingOptionsIds = checkData.BetSizingData.Where(x => x.Case).Select(x => x.Id);
                    var action = new Action<int>(delegate (int id)
                    {
                        GetPostflopDiagramData().AddHand(checkData.Hand.IdInDatabase, checkData.HitedGroups, insert, checkData.IsVsHero,
                            checkData.HitedBoardGroups, checkData.Hand.DatePlayed.ToDateHash(), id, checkData.ActionProfit,
                            checkData.NextVillainsActionType == ActionTypes.Raise || checkData.NextVillainsActionType == ActionTypes.Bet,
                            checkData.HeroId, allowDuplicatesInDiagram);
                    });

                    if (betSizingOptionsIds.Any())
                    {
                        foreach (int id in betSizingOptionsIds)
                        {
                            action.Invoke(id);
                        }
                    }
                    else
                    {
                        action.Invoke(0);
                    }
                }

                // Each hited board group gets its own counts, profit and hero next-action data,
                // created the first time the group appears.
                if (checkData.HitedBoardGroups != null)
                {
                    foreach (var hitedBoardGroup in checkData.HitedBoardGroups)
                    {
                        var boardStatData = GetBoardStatDatas().GetOrCreate(x => x.BoardGroupId == hitedBoardGroup, hitedBoardGroup);

                        // These board counters are ushort, so each adds 0 or 1 per hand.
                        boardStatData.Cases += checkData.HitCaseOpp.Case ? (ushort)1 : (ushort)0;
                        boardStatData.Opportunites += checkData.HitCaseOpp.Opp ? (ushort)1 : (ushort)0;
                        var nextActionData = boardStatData.GetNextHerosActionsStatData();
                        if (checkData.HitCaseOpp.Case)
                        {
                            boardStatData.ActionProfit += checkData.ActionProfit;
                        }
                        // The hero's actual next action is recorded with true as the first flag
                        // and each analog action type with false; Raise analogs count only when a
                        // raise was possible.
                        if (checkData.NextHerosActionType.HasValue && checkData.HitCaseOpp.Case)
                        {
                            nextActionData.Increment(checkData.NextHerosActionType.Value, true, true);
                            checkData.NextHerosActionType.Value.GetAnalogActionTypes().ForEach(x =>
                            {
                                if (x != ActionTypes.Raise || checkData.NextHerosAction.IsRaisePossible)
                                {
                                    nextActionData.Increment(x, false, true);
                                }
                            });
                        }
                    }
                }

                // Hand-level next-action stats for case hands with a non-Null action; the first
                // flag is true for the hero and false for the villain.
                if (checkData.HitCaseOpp.Case && checkData.HitedActionType != ActionTypes.Null)
                {
                    var nextActionStatData = GetNextActionStatDatas();

                    if (checkData.NextHerosActionType.HasValue)
                    {
                        nextActionStatData.Increment(true, checkData.NextHerosActionType.Value, true, true);
                        checkData.NextHerosActionType.Value.GetAnalogActionTypes().ForEach(x =>
                        {
                            if (x != ActionTypes.Raise || checkData.NextHerosAction.IsRaisePossible)
                            {
                                nextActionStatData.Increment(true, x, false, true);
                            }
                        });
                    }

                    if (checkData.NextVillainsActionType.HasValue)
                    {
                        // After a hero bet or raise, a villain next action of Check or Bet is
                        // recorded as a fold, with call and raise as the alternatives.
                        if ((checkData.HitedAction.Type == ActionTypes.Raise || checkData.HitedAction.Type == ActionTypes.Bet) &&
                            (checkData.NextVillainsActionType == ActionTypes.Check || checkData.NextVillainsActionType == ActionTypes.Bet))
                        {
                            nextActionStatData.Increment(false, ActionTypes.Fold, true, true);
                            nextActionStatData.Increment(false, ActionTypes.Call, false, true);
                            nextActionStatData.Increment(false, ActionTypes.Raise, false, true);
                        }
                        else
                        {
                            nextActionStatData.Increment(false, checkData.NextVillainsActionType.Value, true, true);
                            checkData.NextVillainsActionType.Value.GetAnalogActionTypes().ForEach(x =>
                            {
                                if (x != ActionTypes.Raise || checkData.NextVillainsAction.IsRaisePossible)
                                {
                                    nextActionStatData.Increment(false, x, false, true);
                                }
                            });
                        }
                    }
                    else if (checkData.HitedAction.Type != ActionTypes.Call || !checkData.HitedAction.IsAlmostAllin)
                    {
                        // With no villain next action, a fold with call and raise alternatives is
                        // recorded, except after a call that is almost all-in.
                        nextActionStatData.Increment(false, ActionTypes.Fold, true, true);
                        nextActionStatData.Increment(false, ActionTypes.Call, false, true);
                        nextActionStatData.Increment(false, ActionTypes.Raise, false, true);
                    }
                }

                // Every bet-sizing entry, case or not, goes to the set created on demand, together
                // with the action type, the hero's next action and the profit.
                if (checkData.BetSizingData.Count > 0)
                {
                    foreach (BetSizingCheckData data in checkData.BetSizingData)
                    {
                        GetOrCreateBetSizingDataSet().Increment(data.Id, data.Case, data.Opp, checkData.HitedActionType, checkData.NextHerosAction, checkData.ActionProfit);
                    }
                }

                // Vs-hero counts are kept both as totals and per HeroId.
                if (checkData.IsVsHero)
                {
                    IncrementVsHeroStat(checkData.HitCaseOpp.Case, checkData.HitCaseOpp.Opp, checkData.HeroId);
                }
            }

            // Won and showdown counters depend only on the hand being a case, whether or not there
            // was a hited action.
            if (checkData.HitCaseOpp.Case)
            {
                WonHandCases += (ushort)(checkData.PlayerInHand.IsWinner ? 1 : 0);
                WentToSdCases += (ushort)(checkData.PlayerInHand.WentToSd ? 1 : 0);
                WonHandAtSdCases += (ushort)(checkData.PlayerInHand.IsWinner && checkData.PlayerInHand.WentToSd ? 1 : 0);
            }

            // Runs last so that Cases held the pre-hand count while the profit mean and deviation
            // were updated above.
            IncrementCasesOpportunities(checkData.HitCaseOpp.Case, checkData.HitCaseOpp.Opp);

            return this;
        }

        /// <summary>
        /// Returns the population standard deviation after adding newValue to count earlier values
        /// with mean oldAverage and deviation oldStdDev, using (n·(σ² + (μ'−μ)²) + (x−μ')²) /
        /// (n+1); the new mean μ' comes back through newAverage.
        /// </summary>
        private static float StandardDeviationOnlineHelper(double oldStdDev, int count, double newValue, double oldAverage, out float newAverage)
        {
            newAverage = (float)((1.0 / (count + 1.0)) * ((oldAverage * count) + newValue));

            double a = newAverage - oldAverage;

            return (float)Math.Sqrt((1.0 / (count + 1.0)) * ((count * (Math.Pow(oldStdDev, 2) + Math.Pow(a, 2))) + Math.Pow((newValue - newAverage), 2)));
        }

        /// <summary>
        /// Population standard deviation of two groups joined, built from each group's deviation,
        /// mean and count plus the joint mean: it expands the sum of squared distances from
        /// combinedAverage and divides by the total count, so callers must ensure count +
        /// otherCount &gt; 0.
        /// </summary>
        private static float CombinedStandardDeviation(double stdDev, double average, int count,
            double otherStdDev, double otherAverage, int otherCount, double combinedAverage)
        {
            return (float)Math.Sqrt(
                (1.0 / (count + otherCount)) *
                (
                    Math.Pow(stdDev, 2) * count +
                    Math.Pow(average, 2) * count +
                    Math.Pow(otherStdDev, 2) * otherCount +
                    Math.Pow(otherAverage, 2) * otherCount -
                    2.0 * combinedAverage * (count * average + otherCount * otherAverage) +
                    (count + otherCount) * Math.Pow(combinedAverage, 2)
                ));
        }

        /// <summary>
        /// Adds cases and opps to a board group, creating it if needed, but drops the whole
        /// increment when opportunities would reach 32767, keeping the ushort counters far from
        /// overflow.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IncrementCasesOpportunities(byte boardGroupId, int cases, int opps)
        {
            var boardStatData = GetBoardStatDatas().GetOrCreate(x => x.BoardGroupId == boardGroupId, boardGroupId);
            if (boardStatData.Opportunites + opps < 32767)
            {
                boardStatData.Cases += (ushort)cases;
                boardStatData.Opportunites += (ushort)opps;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IncrementCasesOpportunities(bool Case, bool Opp)
        {
            this.Cases += Case ? 1 : 0;
            this.Opportunities += Opp ? 1 : 0;
        }

        /// <summary>
        /// Bumps the vs-hero totals and the matching hero entry; a hero not yet seen gets a new
        /// entry holding these 0 or 1 counts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IncrementVsHeroStat(bool Case, bool Opp, byte heroId)
        {
            this.VsHeroCases += (ushort)(Case ? 1 : 0);
            this.VsHeroOpps += (ushort)(Opp ? 1 : 0);

            List<StatVsHeroData> statVsHeroDatas = GetOrCreateVsHeroDatas();
            var existVsHeroData = statVsHeroDatas.FirstOrDefault(x => x.HeroId == heroId);
            if (existVsHeroData != null)
            {
                existVsHeroData.Increment(Case ? 1 : 0, Opp ? 1 : 0);
            }
            else
            {
                statVsHeroDatas.Add(new StatVsHeroData()
                {
                    HeroId = heroId,
                    Cases = (Case ? 1 : 0),
                    Opps = (Opp ? 1 : 0)
                });
            }
        }

        /// <summary>
        /// Stores and returns a new empty list when the field is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<StatVsHeroData> GetOrCreateVsHeroDatas()
        {
            return StatVsHeroDatas ?? (StatVsHeroDatas = new List<StatVsHeroData>());
        }

        /// <summary>
        /// Only the two counters are checked; profit or diagram content does not count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsEmpty()
        {
            return Cases == 0 && Opportunities == 0;
        }

        /// <summary>
        /// False when the preflop diagram has data; otherwise the postflop diagram decides, and
        /// true when both are null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsDiagramDataEmpty()
        {
            if (this.PreflopDiagramData != null && !this.PreflopDiagramData.IsEmpty())
            {
                return false;
            }
            if (this.PostflopDiagramData != null)
            {
                return this.PostflopDiagramData.IsEmpty();
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<int> GetUngroupedHands()
        {
            return new List<int>();
        }

        /// <summary>
        /// Getters like this let Update write into diagrams without null checks; each call on a
        /// null field stores a new empty object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PreflopDiagramDataMemoryLight GetPreflopDiagramData()
        {
            if (this.PreflopDiagramData == null)
            {
                this.PreflopDiagramData = new PreflopDiagramDataMemoryLight();
            }
            return this.PreflopDiagramData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PostflopDiagramDataMemoryLight GetPostflopDiagramData()
        {
            if (this.PostflopDiagramData == null)
            {
                this.PostflopDiagramData = new PostflopDiagramDataMemoryLight();
            }
            return this.PostflopDiagramData;
        }

        /// <summary>
        /// Percentage of cases over opportunities, e.g. 3 cases of 12 opportunities gives 25.0;
        /// null when there are no opportunities.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double? StatValueDouble()
        {
            return (Opportunities > 0) ? (Cases / (double)Opportunities * 100) : (double?)null;
        }

        /// <summary>
        /// StatValue is based on Opportunities, the won and showdown values on Cases, and
        /// WonAtSdStatValue on WentToSdCases.
        /// </summary>
        public StatValue StatValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue(Cases, Opportunities); }
        }

        public StatValue WonHandStatValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue(WonHandCases, Cases); }
        }

        public StatValue WentToSdStatValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue(WentToSdCases, Cases); }
        }

        public StatValue WonAtSdStatValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue(WonHandAtSdCases, WentToSdCases); }
        }

        public StatValue VsHeroStatValueTotal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue(VsHeroCases, VsHeroOpps); }
        }

        /// <summary>
        /// heroId 0 selects the all-hero total; an unknown hero yields the value for 0 of 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatValue VsHeroStatValue(byte heroId)
        {
            if (heroId != 0)
            {
                return StatVsHeroDatas?.FirstOrDefault(x => x.HeroId == heroId)?.StatValue ?? StatValueHelper.GetStatValue(0, 0);                
            }
            else
            {
                return VsHeroStatValueTotal;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int AvailableHandsCount()
        { 
            return 0;
        }

        /// <summary>
        /// Creates and stores an empty list on first use so Update can add board groups directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<BoardGroupStatData> GetBoardStatDatas()
        {
            if (BoardStatDatas == null)
            {
                BoardStatDatas = new List<BoardGroupStatData>();
            }
            return BoardStatDatas;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NextActionStatDataSet GetNextActionStatDatas()
        {
            if (NextActionsStatDatas == null)
            {
                NextActionsStatDatas = new NextActionStatDataSet();
            }

            return NextActionsStatDatas;
        }

        /// <summary>
        /// Lookup without creation: null when no board data exists or the id is absent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BoardGroupStatData GetBoardGroupStatData(int boardGroupId)
        {
            if (BoardStatDatas == null)
            {
                return null;
            }

            return BoardStatDatas.FirstOrDefault(x => x.BoardGroupId == boardGroupId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BetSizingDataSet GetOrCreateBetSizingDataSet()
        {
            if(this.BetSizingDataSet == null)
            {
                this.BetSizingDataSet = new BetSizingDataSet();
            }
            return this.BetSizingDataSet;
        }

        /// <summary>
        /// Builds the postflop diagram view for the filter's Omaha or Hold'em group ids and links
        /// it back to this StatData; returns null when there is no postflop data or the filter
        /// selects no groups.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PostflopDiagramDataProxy GetPostlopDiagramDataProxy(Filter filter, bool isOmaha,
            Func<PostflopCellHandData, bool> handFilter = null, bool toSort = true, bool excludeIfFacedRaiseOrBet=false)
        {
            if (this.PostflopDiagramData == null)
            {
                return null;
            }

            var groupIds = 
                isOmaha ? 
                    filter.GetPostflopGroupsIdsOmaha() : 
                    filter.GetPostflopGroupsIdsHoldem();
            if (groupIds.Count > 0)
            {
                var data = this.PostflopDiagramData.GetDataForGroups(groupIds, handFilter, toSort, excludeIfFacedRaiseOrBet);
                data.StatData = this;
                return data;
            }
            return null;
        }

        /// <summary>
        /// Value holder for a day count, case and opportunity totals and a ushort date mask.
        /// </summary>
        public struct StatDatePreiodicalResult
        {
            public int Days;
            public int Cases;
            public int Opps;
            public ushort LatestDateMask;
        }
    }
}
