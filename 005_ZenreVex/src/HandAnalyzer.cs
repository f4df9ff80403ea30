using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex
{
    /// <summary>
    /// Checks filters (FilterCheckProxy) against the players of a processed hand.
    ///
    /// How the actions of a filter are matched: each street of the filter has rows of actions,
    /// one of which must be found in the street's actions of the hand. A row is found when its
    /// first action matches some action of the street and each next one matches the next action
    /// of the street, where folds of other players in between are passed over. A player action
    /// must be the checked player's, a villain action another player's; villain actions with the
    /// same player id must be the same villain throughout the filter. An action matches when its
    /// type, positions, parameters and stat ranges hit.
    ///
    /// On the filter's last street the row's last player action decides case and opportunity:
    /// the player has the opportunity when the row is found up to that action and the player's
    /// next action is of the same kind (bet/check or fold/call/raise) in a situation the action's
    /// parameters allow; the case is the opportunity where the action itself, with its amounts,
    /// and the rest of the row are done. Earlier streets must be found whole. The hand options,
    /// preflop range and hand strength of the filter apply on top.
    /// </summary>
    public class HandAnalyzer
    {
        private const double Tolerance = 1e-5;

        private readonly Hand _hand;
        private readonly IActionHitsStatRanges _actionHitsStatRanges;
        private readonly Dictionary<Streets, List<ActionInHand>> _streetActions = new Dictionary<Streets, List<ActionInHand>>();
        private Dictionary<string, HandHsMask> _handMasks;

        /// <summary>
        /// actionHitsStatRanges checks the stat ranges of filter actions; with null they are not
        /// checked.
        /// </summary>
        public HandAnalyzer(Hand hand, IActionHitsStatRanges actionHitsStatRanges)
        {
            _hand = hand ?? throw new ArgumentNullException(nameof(hand));
            _actionHitsStatRanges = actionHitsStatRanges;
        }

        public Hand Hand => _hand;

        /// <summary>
        /// Nicknames of the players who hit the filter's case; null when nobody does.
        /// </summary>
        public List<string> CheckCases(FilterCheckProxy filterCheckProxy)
        {
            if (filterCheckProxy == null)
                return null;

            List<string> result = null;
            foreach (var player in _hand.Players)
            {
                var match = Check(filterCheckProxy, player);
                if (match.Case)
                    (result ?? (result = new List<string>())).Add(player.Nickname);
            }

            return result;
        }

        /// <summary>
        /// Case and opportunity of the filter for the player.
        /// </summary>
        public HitCaseOpp CheckHitCaseOpp(FilterCheckProxy filterCheckProxy, PlayerInHand player)
        {
            var match = Check(filterCheckProxy, player);
            return new HitCaseOpp { Hit = match.Hit, Case = match.Case, Opp = match.Opp };
        }

        /// <summary>
        /// The filter checked for the player, with the data the player's statistics of the filter
        /// are updated from. HitCaseOpp.Opp is false when the player had no opportunity.
        /// </summary>
        public CheckFilterData CheckFilter(FilterCheckProxy filterCheckProxy, PlayerInHand player)
        {
            var match = Check(filterCheckProxy, player);
            var data = new CheckFilterData
            {
                Filter = filterCheckProxy.BaseFilter,
                Hand = _hand,
                PlayerInHand = player,
                HitCaseOpp = new HitCaseOpp { Hit = match.Hit, Case = match.Case, Opp = match.Opp },
                IsPreflopFilter = filterCheckProxy.IsPreflopFilter,
                LastHerosActionTypeInFilter = filterCheckProxy.LastPlayersActionType,
                AmountWon = _hand.BBAmount > 0 ? player.AmountWonInHand / _hand.BBAmount : 0,
            };

            if (!match.Opp)
                return data;

            var hitedAction = match.HitedAction;
            data.HitedAction = hitedAction;
            data.HitedActionType = hitedAction?.Type ?? ActionTypes.Null;
            data.ActionProfit = _hand.BBAmount > 0
                ? (player.AmountWonInHand + (hitedAction?.InvestmentInHand ?? 0)) / _hand.BBAmount
                : 0;

            if (hitedAction != null)
            {
                data.NextHerosAction = hitedAction.NextPlayersAction;
                data.NextHerosActionType = hitedAction.NextPlayersAction?.Type;
                data.NextVillainsAction = GetNextVillainsAction(hitedAction);
                data.NextVillainsActionType = data.NextVillainsAction?.Type;

                foreach (var option in filterCheckProxy.BetSizingOptions)
                {
                    data.BetSizingData.Add(new BetSizingCheckData
                    {
                        BetSizingOption = option,
                        Id = option.IdShort,
                        Case = match.Case && BetSizingHelper.ActionHitCase(hitedAction, option, player),
                        Opp = BetSizingHelper.ActionHitOpp(hitedAction, option, player, _hand)
                    });
                }
            }

            var hero = _hand.HeroPlayerByConfig ?? _hand.HeroPlayer;
            if (filterCheckProxy.IsVsHeroFilter && hero != null && hero.Nickname != player.Nickname)
            {
                data.IsVsHero = true;
                data.HeroId = HeroIdProvider.GetHeroId(hero.Nickname, _hand.Room);
            }

            if (!filterCheckProxy.IsPreflopFilter && player.IsCardsKnown)
                data.HitedGroups = GetHitedGroups(player, filterCheckProxy.GetPostflopGroupIds(_hand.IsOmaha));

            if (filterCheckProxy.BoardGroupIds.Count > 0)
                data.HitedBoardGroups = GetHitedGroups(player, filterCheckProxy.BoardGroupIds);

            return data;
        }

        /// <summary>
        /// Short ids of the groups (hand or board groups) whose hand strength and preflop range the
        /// player's hand is in.
        /// </summary>
        public List<ushort> GetHitedGroups(PlayerInHand player, IEnumerable<int> groupIds)
        {
            var result = new List<ushort>();
            if (groupIds == null)
                return result;

            var provider = global::Common.Workflow.Get<FilterGroupProxyProvider>();
            foreach (var groupId in groupIds)
            {
                var groupProxy = provider?.GetProxy(groupId);
                if (groupProxy == null)
                {
                    var group = groupId.GetEntity<FilterGroup>();
                    if (group == null)
                        continue;
                    groupProxy = new FilterGroupProxy(group);
                }

                if (HitsGroup(groupProxy, player))
                    result.Add(groupProxy.ShortId);
            }

            return result;
        }

        public bool HitsGroup(FilterGroupProxy groupProxy, PlayerInHand player)
        {
            if (groupProxy.PreflopRange != null && !HitsPreflopRange(groupProxy.PreflopRange, player))
                return false;

            if (string.IsNullOrEmpty(groupProxy.HandStrength.Exression))
                return true;

            var mask = GetHandMask(player);
            return mask != null && HandStrengthAnalyzer.HitCase(groupProxy.HandStrength, mask);
        }

        /// <summary>
        /// The player's hand values and the board's textures on each street the board reaches;
        /// null before the flop. A player with unknown cards has board textures only.
        /// </summary>
        public HandHsMask GetHandMask(PlayerInHand player)
        {
            if (_handMasks == null)
                _handMasks = new Dictionary<string, HandHsMask>();

            if (_handMasks.TryGetValue(player.Nickname, out var cached))
                return cached;

            HandHsMask mask = null;
            var boardString = (_hand.Board ?? string.Empty).Replace(" ", string.Empty);
            if (boardString.Length >= 6)
            {
                var board = new Board(boardString);
                mask = new HandHsMask
                {
                    FlopBoardMask = board.IsEmptyOnStreet(Streets.Flop) ? FlopBoard.None : BoardToMaskConverter.GetFlopMask(board),
                    TurnBoardMask = board.IsEmptyOnStreet(Streets.Turn) ? TurnBoard.None : BoardToMaskConverter.GetTurnMask(board),
                    RiverBoardMask = board.IsEmptyOnStreet(Streets.River) ? RiverBoard.None : BoardToMaskConverter.GetRiverMask(board),
                };

                if (player.IsCardsKnown)
                {
                    var cards = player.PocketCards.Cards;
                    mask.FlopHandValueMask = HandValueEvaluator.GetHandValueMask(cards, board, Streets.Flop, _hand.IsOmaha);
                    mask.TurnHandValueMask = HandValueEvaluator.GetHandValueMask(cards, board, Streets.Turn, _hand.IsOmaha);
                    mask.RiverHandValueMask = HandValueEvaluator.GetHandValueMask(cards, board, Streets.River, _hand.IsOmaha);
                }
            }

            _handMasks[player.Nickname] = mask;
            return mask;
        }

        #region Filter check

        private class MatchResult
        {
            public bool Opp;
            public bool Case;
            public bool Hit;
            public ActionInHand HitedAction;

            public void Add(bool opp, bool @case, ActionInHand action)
            {
                if (!opp)
                    return;

                // The action of a case wins over the action of a mere opportunity.
                if (@case && !Case || HitedAction == null)
                    HitedAction = action;
                Opp = true;
                Case |= @case;
            }
        }

        private MatchResult Check(FilterCheckProxy proxy, PlayerInHand player)
        {
            var result = new MatchResult();
            if (proxy == null || player == null)
                return result;

            if (!HitsHandOptions(proxy.HandOptions, player))
                return result;

            if (proxy.PreflopRange != null && !HitsPreflopRange(proxy.PreflopRange, player))
                return result;

            if (proxy.BaseFilter != null && proxy.BaseFilter.IsStreetsOR)
            {
                foreach (var street in proxy.Streets.Where(x => x.HasAction))
                    MatchLastStreet(proxy, street, player, new Dictionary<int, string>(), () => true, result);
                if (proxy.Streets.All(x => !x.HasAction))
                    MatchStreets(proxy, proxy.Streets, 0, player, new Dictionary<int, string>(), result);
            }
            else
            {
                MatchStreets(proxy, proxy.Streets, 0, player, new Dictionary<int, string>(), result);
            }

            result.Hit = result.Case;

            if (result.Opp && proxy.HasHandStrengthCondition)
            {
                var mask = GetHandMask(player);
                if (mask == null)
                    return new MatchResult();

                var hs = HandStrengthAnalyzer.Compare(proxy.HandStrength, mask);
                result.Opp = hs.Opp;
                result.Case = result.Case && hs.Case;
            }

            return result;
        }

        /// <summary>
        /// Streets before the last street with actions must be found whole; the last one gives
        /// case and opportunity. Streets without actions only have their details checked.
        /// </summary>
        private void MatchStreets(FilterCheckProxy proxy, List<StreetInFilter> streets, int index, PlayerInHand player, Dictionary<int, string> villains, MatchResult result)
        {
            if (index >= streets.Count)
            {
                // A filter without any action: every player of the hand has it, and hits it.
                result.Add(true, true, null);
                return;
            }

            var street = streets[index];
            if (!HitsStreetDetails(street, player))
                return;

            if (!street.HasAction)
            {
                MatchStreets(proxy, streets, index + 1, player, villains, result);
                return;
            }

            if (street.IsLastStreet)
            {
                MatchLastStreet(proxy, street, player, villains, () => HitsRemainingStreetDetails(streets, index + 1, player), result);
                return;
            }

            var actions = GetStreetActions(street.Street);
            foreach (var row in street.ActionsCase.Select(proxy.GetPreparedRow))
            {
                foreach (var binding in FindRow(row, 0, row.Count, actions, 0, true, player, villains, true))
                {
                    MatchStreets(proxy, streets, index + 1, player, binding.Villains, result);
                    if (result.Case)
                        return;
                }
            }
        }

        private bool HitsRemainingStreetDetails(List<StreetInFilter> streets, int index, PlayerInHand player)
        {
            for (var i = index; i < streets.Count; i++)
            {
                if (!HitsStreetDetails(streets[i], player))
                    return false;
            }

            return true;
        }

        private void MatchLastStreet(FilterCheckProxy proxy, StreetInFilter street, PlayerInHand player, Dictionary<int, string> villains, Func<bool> hitsRest, MatchResult result)
        {
            if (!HitsStreetDetails(street, player))
                return;

            var actions = GetStreetActions(street.Street);
            foreach (var row in street.ActionsCase.Select(proxy.GetPreparedRow))
            {
                var last = row.LastPlayersActionIndex;
                if (last < 0)
                {
                    // A row without a player action is hit when it is found whole.
                    if (FindRow(row, 0, row.Count, actions, 0, true, player, villains, true).Any() && hitsRest())
                        result.Add(true, true, null);
                    continue;
                }

                // The row before its last player action, then the player's next action.
                var prefixes = last == 0
                    ? new[] { new RowBinding(0, villains) }
                    : FindRow(row, 0, last, actions, 0, true, player, villains, true);

                foreach (var prefix in prefixes)
                {
                    foreach (var position in GetPlayersNextActions(actions, prefix.NextPosition, last == 0, player))
                    {
                        var action = actions[position];
                        var filterAction = row.Actions[last];
                        var pars = row.Pars[last];

                        if (!HitsAction(filterAction, pars, action, player, prefix.Villains, false, out _))
                            continue;
                        if (!hitsRest())
                            continue;

                        var isCase = HitsAction(filterAction, pars, action, player, prefix.Villains, true, out var caseVillains)
                                     && FindRow(row, last + 1, row.Count, actions, position + 1, false, player, caseVillains, true).Any();

                        result.Add(true, isCase, action);
                        if (result.Case)
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// Positions of the player's actions that can follow a found part of a row: any action of
        /// the player when nothing was found before, otherwise the player's action next after it,
        /// with only folds of others between.
        /// </summary>
        private static IEnumerable<int> GetPlayersNextActions(List<ActionInHand> actions, int from, bool anywhere, PlayerInHand player)
        {
            for (var i = from; i < actions.Count; i++)
            {
                var action = actions[i];
                if (action.Nickname == player.Nickname)
                {
                    yield return i;
                    if (!anywhere)
                        yield break;
                    continue;
                }

                if (!anywhere && action.Type != ActionTypes.Fold)
                    yield break;
            }
        }

        private struct RowBinding
        {
            public RowBinding(int nextPosition, Dictionary<int, string> villains)
            {
                NextPosition = nextPosition;
                Villains = villains;
            }

            /// <summary>
            /// Position in the street's actions after the last action found.
            /// </summary>
            public readonly int NextPosition;

            public readonly Dictionary<int, string> Villains;
        }

        /// <summary>
        /// Every way the row's actions from..to (exclusive) are found in the street's actions from
        /// position on. The first of them may be anywhere when anywhere is set; each other must be
        /// the next action, only folds of other players passed over.
        /// </summary>
        private IEnumerable<RowBinding> FindRow(ActionInFilterRow row, int from, int to, List<ActionInHand> actions, int position,
            bool anywhere, PlayerInHand player, Dictionary<int, string> villains, bool isCase)
        {
            if (from >= to)
            {
                yield return new RowBinding(position, villains);
                yield break;
            }

            for (var i = position; i < actions.Count; i++)
            {
                var action = actions[i];
                if (HitsAction(row.Actions[from], row.Pars[from], action, player, villains, isCase, out var newVillains))
                {
                    foreach (var binding in FindRow(row, from + 1, to, actions, i + 1, false, player, newVillains, isCase))
                        yield return binding;
                }

                // Only folds of other players can lie between two actions of a row.
                if (!anywhere && (action.Type != ActionTypes.Fold || action.Nickname == player.Nickname))
                    yield break;
            }
        }

        /// <summary>
        /// Whether the hand's action fits the filter's action. isCase false checks the opportunity
        /// of a player action: any action of the same kind, in a situation the parameters allow,
        /// whatever its amount.
        /// </summary>
        private bool HitsAction(ActionInFilter filterAction, ActionParametersHelper pars, ActionInHand action, PlayerInHand player,
            Dictionary<int, string> villains, bool isCase, out Dictionary<int, string> newVillains)
        {
            newVillains = villains;

            if (filterAction.IsPlayersAction)
            {
                if (action.Nickname != player.Nickname)
                    return false;
            }
            else
            {
                if (action.Nickname == player.Nickname)
                    return false;

                if (filterAction.PlayerId != 0)
                {
                    if (villains.TryGetValue(filterAction.PlayerId, out var boundNickname))
                    {
                        if (boundNickname != action.Nickname)
                            return false;
                    }
                    else
                    {
                        if (villains.ContainsValue(action.Nickname))
                            return false;
                        newVillains = new Dictionary<int, string>(villains) { { filterAction.PlayerId, action.Nickname } };
                    }
                }
            }

            if (isCase)
            {
                if (!IsSameType(filterAction.Type, action.Type))
                    return false;
            }
            else
            {
                if (!IsAnalogue(filterAction.Type, action.Type))
                    return false;
                // A raise needs a raise to be possible.
                if (filterAction.Type == ActionTypes.Raise && !action.IsRaisePossible)
                    return false;
            }

            if (action.Position == Positions.Unknown)
            {
                if (filterAction.PositionsUpdated.HasValue)
                    return false;
            }
            else if ((filterAction.Positions & action.Position) == 0)
            {
                return false;
            }

            if (!HitsParameters(filterAction, pars, action, isCase))
                return false;

            if (filterAction.StatRanges != null && filterAction.StatRanges.Count > 0 && _actionHitsStatRanges != null)
            {
                var nicknames = filterAction.IsStatRangesAppliedToLeftVillains && action.VillainsLeftInHand != null && action.VillainsLeftInHand.Count > 0
                    ? action.VillainsLeftInHand
                    : new List<string> { action.Nickname };
                if (!nicknames.All(x => _actionHitsStatRanges.Hits(x, filterAction.StatRanges, _hand.Room, _hand.GameTypeOption, null)))
                    return false;
            }

            return true;
        }

        private static bool IsSameType(ActionTypes filterType, ActionTypes type)
        {
            return filterType == type;
        }

        private static bool IsAnalogue(ActionTypes filterType, ActionTypes type)
        {
            switch (type)
            {
                case ActionTypes.Bet:
                case ActionTypes.Check:
                case ActionTypes.Fold:
                case ActionTypes.Call:
                case ActionTypes.Raise:
                    break;
                default:
                    return filterType == type;
            }

            switch (filterType)
            {
                case ActionTypes.Bet:
                case ActionTypes.Check:
                case ActionTypes.Fold:
                case ActionTypes.Call:
                case ActionTypes.Raise:
                    return type.IsAnalogueTo(filterType);
                default:
                    return filterType == type;
            }
        }

        private bool HitsParameters(ActionInFilter filterAction, ActionParametersHelper p, ActionInHand a, bool isCase)
        {
            var streetActions = GetStreetActions(a.Street);
            var index = streetActions.IndexOf(a);

            if (!Hits(p.IsFirstNonFoldActionOnStreet, index >= 0 && streetActions.Take(index).All(x => x.Type == ActionTypes.Fold)))
                return false;
            if (!Hits(p.IsLastNonFoldActionOnStreet, index >= 0 && streetActions.Skip(index + 1).All(x => x.Type == ActionTypes.Fold)))
                return false;
            if (!Hits(p.IsInPositionToEveryone, a.IsInPositionToPlayersLeft) ||
                !Hits(p.IsOutOfPositionToEveryone, a.IsOutOfPositionToPlayersLeft) ||
                !Hits(p.IsFirstPlayersActionOnStreet, a.IsFirstPlayersActionOnStreet) ||
                !Hits(p.IsLastPlayersActionOnStreet, a.IsLastPlayersActionOnStreet) ||
                !Hits(p.IsHeroByNickname, a.IsHero) ||
                !Hits(p.IsNotHeroByNickname, !a.IsHero) ||
                !Hits(p.IsHeroLeftInHand, a.IsHeroLeftInHand) ||
                !Hits(p.IsReg, a.IsReg) ||
                !Hits(p.IsFish, a.IsFish) ||
                !Hits(p.IsFishOrAtLeast2RegsLeft, a.IsFishOrAtLeast2RegsLeft) ||
                !Hits(p.IsRaisePossible, a.IsRaisePossible) ||
                !Hits(p.IsCallAllinPossible, a.IsCallAllinPossible) ||
                !Hits(p.IsCallNotAllinPossible, a.IsCallNotAllinPossible) ||
                !Hits(p.IsRaiseNotAllinPossible, a.IsRaiseNotAllinPossible) ||
                !Hits(p.IsInPositionPostflopToAllVpiped, a.IsInPositionToPlayersVpiped) ||
                !Hits(p.IsOutOfPositionPostflopToAllVpiped, a.IsOutOfPositionToPlayersVpiped) ||
                !Hits(p.IsFirstRaiseOnStreetPossible, a.IsFirstRaiseActionOnStreetPossible) ||
                !Hits(p.PostedStraddle, a.PostedStraddle) ||
                !Hits(p.NotPostedStraddle, !a.PostedStraddle) ||
                !Hits(p.HadLimpOpp, a.HadLimpOpportunity))
                return false;

            if (filterAction.Pars?.ContainsKey(ActionParameters.ExcludeRegVsFish) == true && a.IsRegVsFishAction)
                return false;

            // The situation before the action.
            var bb = _hand.BBAmount;
            if (!InRange(p.PotBeforeActionRange, Divide(a.PotBeforeAction, bb)) ||
                !InRange(p.StacksizeToInitPotRange, a.StacksizeToInitialPot) ||
                !InRange(p.StacksizeInBBRange, a.StacksizeInBB) ||
                !InRange(p.StacksizeInMRange, a.StacksizeInM) ||
                !InRange(p.EffStacksizeInBBRange, a.EffStacksizeInBB) ||
                !InRange(p.EffStacksizeInMRange, a.EffStacksizeInM) ||
                !InRange(p.EffStacksizeToInitPotRange, a.EffStacksizeToInitPot) ||
                !InRange(p.EffStacksizeToPrevActionRange, a.EffStacksizeToPrevAction) ||
                !InRange(p.EffStacksizeToPotRange, a.EffStacksizeToPot) ||
                !InRange(p.EffStacksizeAmongVpipedInBBRange, a.EffStacksizeAmongVpipedInBB) ||
                !InRange(p.EffStacksizeAmongVpipedInMRange, a.EffStacksizeAmongVpipedInM) ||
                !InRange(p.PlayersLeftInHandRange, a.PlayersLeftInHand))
                return false;

            // What the player could do.
            var prevAmount = a.PreviousNonFoldAction?.Amount ?? 0;
            if (!InRange(p.PossibleCallRangeInBBRange, Divide(a.AmountToCall, bb)) ||
                !InRange(p.PossibleCallRangeInMRange, Divide(a.AmountToCall, _hand.M)) ||
                !InRange(p.PossibleCallRangeToPotRange, Divide(a.AmountToCall, a.EffPotBeforeAction)) ||
                !InRange(p.PossibleCallRangeToInitialPotRange, Divide(a.AmountToCall, a.InitialPotOnStreet)) ||
                !InRange(p.PossibleCallRangeToPrevActionRange, Divide(a.AmountToCall, prevAmount)) ||
                !InRange(p.PossibleCallRangeToEffStacksizeRange, Divide(a.AmountToCall, a.EffStacksize)) ||
                !Overlaps(p.PossibleRaiseRangeInBBRange, a.PossibleRaiseAmountRange, bb) ||
                !Overlaps(p.PossibleRaiseRangeInMRange, a.PossibleRaiseAmountRange, _hand.M) ||
                !Overlaps(p.PossibleRaiseRangeToPotRange, a.PossibleRaiseAmountRange, a.EffPotBeforeAction) ||
                !Overlaps(p.RangePossibleRaiseRangeToInitialPot, a.PossibleRaiseAmountRange, a.InitialPotOnStreet) ||
                !Overlaps(p.PossibleRaiseRangeToPrevActionRange, a.PossibleRaiseAmountRange, prevAmount) ||
                !Overlaps(p.PossibleRaiseRangeToEffStacksizeRange, a.PossibleRaiseAmountRange, a.EffStacksize))
                return false;

            if (filterAction.Pars?.ContainsKey(ActionParameters.PossibleBetAmountInBBLeft) == true && !Overlaps(p.PossibleBetAmountInBBRange, a.PossibleBetAmountRange, bb) ||
                filterAction.Pars?.ContainsKey(ActionParameters.PossibleBetAmountInMLeft) == true && !Overlaps(p.PossibleBetAmountInMRange, a.PossibleBetAmountRange, _hand.M) ||
                filterAction.Pars?.ContainsKey(ActionParameters.PossibleBetAmountToPotLeft) == true && !Overlaps(p.PossibleBetAmountToPotRange, a.PossibleBetAmountRange, a.EffPotBeforeAction) ||
                filterAction.Pars?.ContainsKey(ActionParameters.PossibleBetAmountToInitialPotLeft) == true && !Overlaps(p.PossibleBetAmountToInitialPotRange, a.PossibleBetAmountRange, a.InitialPotOnStreet) ||
                filterAction.Pars?.ContainsKey(ActionParameters.PossibleBetAmountToPrevActionLeft) == true && !Overlaps(p.PossibleBetAmountToPrevActionRange, a.PossibleBetAmountRange, prevAmount))
                return false;

            if (isCase)
            {
                // The action itself.
                if (!Hits(p.OnlyAllin, a.IsAlmostAllin) ||
                    !Hits(p.ExcludeAllin, !a.IsAlmostAllin) ||
                    !Hits(p.IsFirstRaiseOnStreet, a.IsFirstRaiseActionOnStreet) ||
                    !Hits(p.IsLimp, a.IsLimp) ||
                    !Hits(p.IsNotLimp, !a.IsLimp))
                    return false;

                if (!InRange(p.AmountInBBRange, a.AmountEffInBB) ||
                    !InRange(p.AmountToPotRange, a.AmountToPot) ||
                    !InRange(p.AmountToInitialPotRange, a.AmountToInitialPot) ||
                    !InRange(p.AmountInMRange, a.AmountEffInM) ||
                    !InRange(p.AmountToPrevActionRange, a.AmountToPrevAction) ||
                    !InRange(p.BetSizeToEffStackRange, a.AmountToEffectiveStack))
                    return false;
            }
            else
            {
                // The opportunity of a first raise is the first raise being possible.
                if (!Hits(p.IsFirstRaiseOnStreet, a.IsFirstRaiseActionOnStreetPossible))
                    return false;
            }

            return true;
        }

        private static bool Hits(bool? required, bool actual)
        {
            return !required.HasValue || required.Value == actual;
        }

        private static bool InRange(Range range, double value)
        {
            return range == null || range.Contains(value, Tolerance);
        }

        private static double Divide(double value, double by)
        {
            return by > 0 ? value / by : 0;
        }

        private static bool Overlaps(Range filterRange, Range possible, double by)
        {
            if (filterRange == null)
                return true;
            if (possible == null || by <= 0)
                return false;
            return filterRange.Overlaps(possible.Divide(by), Tolerance);
        }

        private bool HitsStreetDetails(StreetInFilter street, PlayerInHand player)
        {
            var details = street.StreetDetails;
            if (details == null)
                return true;

            var countRange = details.InitialPlayersCountRange;
            var potRange = details.InitialPotRange;
            var countIsSet = countRange != null && !countRange.IsFrom2To10 && !(countRange.Left <= 0 && double.IsPositiveInfinity(countRange.Right));
            var potIsSet = potRange != null && !potRange.IsZeroToInf && !(potRange.Left <= 0 && double.IsPositiveInfinity(potRange.Right));
            if (!countIsSet && !potIsSet)
                return true;

            var streetData = _hand.GetStreetData(street.Street);
            if (streetData == null)
                return false;

            if (countIsSet && !countRange.Contains(streetData.ActivePlayersCount, Tolerance))
                return false;
            if (potIsSet && !potRange.Contains(streetData.InitialPotInBB, Tolerance))
                return false;

            return true;
        }

        private bool HitsHandOptions(HandOptionsParametersOverlayHelper options, PlayerInHand player)
        {
            if (options == null)
                return true;

            var hand = _hand;
            var hero = hand.HeroPlayerByConfig ?? hand.HeroPlayer;
            var isFishOnSb = hand.IsFishOnSb;
            var isFishOnBb = hand.IsFishOnBb;

            if (options.PlayersPosition.HasValue && options.PlayersPosition.Value != Positions.Unknown &&
                (options.PlayersPosition.Value & player.Position) == 0)
                return false;

            if (!InRange(options.BigBlindRange, hand.BBAmount) ||
                !InRange(options.ChipsumRange, hand.Chipsum) ||
                !InRange(options.PlayersInHandRange, hand.Players.Count) ||
                !InRange(options.AnteRange, hand.AnteInBb))
                return false;

            if (!Hits(options.HeroOnBB, hero != null && hero.IsBigBlind) ||
                !Hits(options.HeroOnSB, hero != null && hero.IsSmallBlind) ||
                !Hits(options.HeroOnSbOrBB, hero != null && (hero.IsBigBlind || hero.IsSmallBlind)) ||
                !Hits(options.IsZoom, hand.IsZoom) ||
                !Hits(options.IsOmaha, hand.IsOmaha) ||
                !Hits(options.IsHoldem, !hand.IsOmaha) ||
                !Hits(options.IsFishOnBB, isFishOnBb) ||
                !Hits(options.IsFishOnSB, isFishOnSb) ||
                !Hits(options.IsFishOnSBorBB, isFishOnSb || isFishOnBb) ||
                !Hits(options.IsRegsOnBlinds, !isFishOnSb && !isFishOnBb) ||
                !Hits(options.IsSomebodyPostedBlindsOutOfQueue, hand.SomebodyPostedBbOutOfQueue || hand.Players.Any(x => x.PostedSmallBlindOutOfQueue)) ||
                !Hits(options.HasStraddle, hand.HasStraddle) ||
                !Hits(options.HasNoStraddle, !hand.HasStraddle) ||
                !Hits(options.IsHeroOnStraddle, hand.IsHeroOnStraddle) ||
                !Hits(options.IsFishOnStraddle, hand.IsFishOnStraddle) ||
                !Hits(options.IsRegOnStraddle, hand.IsRegOnStraddle))
                return false;

            if (!hand.IsTourney && !InRange(options.BBHiddenRange, hand.BBAmount))
                return false;
            if (hand.IsTourney && hand.TournamentInfo != null && !InRange(options.BuyInHiddenRange, hand.TournamentInfo.BuyIn))
                return false;

            return true;
        }

        private static bool HitsPreflopRange(bool[] range, PlayerInHand player)
        {
            if (!(player.PocketCards is PocketCardsHoldem cards))
                return false;

            var cell = cards.GetPreflopCellNmb();
            return cell >= 0 && cell < range.Length && range[cell];
        }

        /// <summary>
        /// The first action after the given one, on its street or a later one, that is another
        /// player's and not a fold.
        /// </summary>
        private ActionInHand GetNextVillainsAction(ActionInHand action)
        {
            if (action.NextVpipedVillainsAction != null)
                return action.NextVpipedVillainsAction;

            var found = false;
            foreach (var next in _hand.GetAllActions())
            {
                if (!found)
                {
                    found = next == action;
                    continue;
                }

                if (next.Nickname != action.Nickname && next.Type != ActionTypes.Fold)
                    return next;
            }

            return null;
        }

        private List<ActionInHand> GetStreetActions(Streets street)
        {
            if (!_streetActions.TryGetValue(street, out var actions))
            {
                actions = _hand.GetActionsOnStreet(street) ?? new List<ActionInHand>();
                _streetActions.Add(street, actions);
            }

            return actions;
        }

        #endregion
    }
}
