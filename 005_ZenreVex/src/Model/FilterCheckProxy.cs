using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// A filter prepared for checking hands (HandAnalyzer): its streets with their action rows,
    /// hand options, hand strength expression, preflop range, bet sizing options and groups, read
    /// once from the filter.
    /// </summary>
    public class FilterCheckProxy
    {
        public FilterCheckProxy(Filter filter)
        {
            BaseFilter = filter;

            var streetOptions = (filter.Streets ?? new List<StreetFilterOptions>()).OrderBy(x => (int)x.Street).ToList();
            LastStreet = streetOptions
                .Where(x => x.ActionRows != null && x.ActionRows.Any(r => r.Actions != null && r.Actions.Count > 0))
                .Select(x => (Streets?)x.Street)
                .LastOrDefault();

            Streets = streetOptions.Select(x =>
            {
                var rows = (x.ActionRows ?? Enumerable.Empty<ActionRow>())
                    .Where(r => r.Actions != null && r.Actions.Count > 0)
                    .ToList();
                foreach (var row in rows)
                    _preparedRows[row] = new ActionInFilterRow(row.Actions);
                var isLastStreet = x.Street == LastStreet;
                return new StreetInFilter
                {
                    Street = x.Street,
                    HasAction = rows.Count > 0,
                    IsLastStreet = isLastStreet,
                    StreetDetails = x.StreetDetails,
                    ActionsCase = rows,
                    // The opportunity of a row is read from the same row: its actions up to the
                    // last player action, which only has to be possible.
                    ActionsOpp = rows,
                    CheckOppsIsNotRequired = !isLastStreet
                };
            }).ToList();

            HasPlayersAction = _preparedRows.Values.Any(r => r.HasPlayersAction);
            HandOptions = new HandOptionsParametersOverlayHelper(filter.HandOptions ?? new Dictionary<HandOptionParameters, double>()).Build();
            HandStrength = BuildHandStrengthProxy(filter.HandStregth);
            PreflopRange = filter.HandStregth != null && !filter.HandStregth.IsFullPreflopRange && filter.HandStregth.PreflopRange != null
                ? filter.HandStregth.PreflopRange
                : null;

            IsPreflopFilter = filter.IsPreflopFilter();
            IsVsHeroFilter = filter.IsVsHeroFilter();
            LastPlayersActionType = filter.GetLastPlayersAction();

            BetSizingOptions = filter.BetSizing == null || filter.BetSizing.DoNotCalculateBetSizingStats
                ? new List<BetSizingOption>()
                : filter.GetBetSizingOptions();
            BoardGroupIds = filter.BoardGroupsIds == null ? new List<int>() : filter.GetBoardGroupIds();
        }

        private readonly Dictionary<ActionRow, ActionInFilterRow> _preparedRows = new Dictionary<ActionRow, ActionInFilterRow>();

        public Filter BaseFilter { get; }

        /// <summary>
        /// The row of a street of Streets prepared for checking: its actions with their parameters
        /// read.
        /// </summary>
        public ActionInFilterRow GetPreparedRow(ActionRow row)
        {
            return _preparedRows[row];
        }

        /// <summary>
        /// The filter's streets in the order they are played.
        /// </summary>
        public List<StreetInFilter> Streets { get; }

        /// <summary>
        /// The last street with actions, null for a filter without actions.
        /// </summary>
        public Streets? LastStreet { get; }

        public bool HasPlayersAction { get; }

        public HandOptionsParametersOverlayHelper HandOptions { get; }

        /// <summary>
        /// The hand strength condition; its expression is empty when there is none.
        /// </summary>
        public HandStrengthProxy HandStrength { get; }

        /// <summary>
        /// The preflop hands (169 cells) the player's cards must be among; null for any hand.
        /// </summary>
        public bool[] PreflopRange { get; }

        public bool HasHandStrengthCondition => !string.IsNullOrEmpty(HandStrength.Exression);

        public bool IsPreflopFilter { get; }

        public bool IsVsHeroFilter { get; }

        public ActionTypes? LastPlayersActionType { get; }

        public List<BetSizingOption> BetSizingOptions { get; }

        public List<int> BoardGroupIds { get; }

        /// <summary>
        /// The postflop hand groups of the filter (its own, or the configured defaults for its last
        /// street), read when first asked for.
        /// </summary>
        public List<int> GetPostflopGroupIds(bool isOmaha)
        {
            if (isOmaha)
                return _postflopGroupIdsOmaha ?? (_postflopGroupIdsOmaha = ReadPostflopGroupIds(true));
            return _postflopGroupIdsHoldem ?? (_postflopGroupIdsHoldem = ReadPostflopGroupIds(false));
        }

        private List<int> _postflopGroupIdsHoldem;
        private List<int> _postflopGroupIdsOmaha;

        private List<int> ReadPostflopGroupIds(bool isOmaha)
        {
            try
            {
                return isOmaha ? BaseFilter.GetPostflopGroupsIdsOmaha() : BaseFilter.GetPostflopGroupsIdsHoldem();
            }
            catch (System.Exception e) when (e is System.TypeLoadException || e is System.BadImageFormatException)
            {
                // The postflop diagram settings hold WPF brushes; where PresentationCore cannot be
                // loaded (not Windows) there are no default groups.
                return BaseFilter.GroupsIds?.Count > 0 ? BaseFilter.GroupsIds : new List<int>();
            }
        }

        /// <summary>
        /// The hand strength card as a boolean expression over its cells: every cell gets a key
        /// ("x000", "x001", ...: no key is part of another), nested cards are put in parentheses
        /// and the operators become and / or / !. A card without any condition gives an empty
        /// expression.
        /// </summary>
        public static HandStrengthProxy BuildHandStrengthProxy(HandStrengthFilter handStrength)
        {
            var proxy = new HandStrengthProxy { Exression = string.Empty };
            if (handStrength?.Card == null)
                return proxy;

            var expression = AppendCard(new StringBuilder(), handStrength.Card, proxy.Cells).ToString().Trim();
            if (proxy.Cells.Values.Any(HasCondition))
                proxy.Exression = expression;
            else
                proxy.Cells.Clear();

            return proxy;
        }

        private static bool HasCondition(HandStrengthCardCell cell)
        {
            return cell.FlopHandValueMask != HandValues.None || cell.TurnHandValueMask != HandValues.None || cell.RiverHandValueMask != HandValues.None
                || cell.FlopBoardMask != FlopBoard.None || cell.TurnBoardMask != TurnBoard.None || cell.RiverBoardMask != RiverBoard.None;
        }

        private static StringBuilder AppendCard(StringBuilder sb, HandStrengthCard card, Dictionary<string, HandStrengthCardCell> cells)
        {
            foreach (var item in card.Items)
            {
                switch (item)
                {
                    case HandStrengthCardCell cell:
                        var key = "x" + cells.Count.ToString("D3");
                        cells.Add(key, cell);
                        sb.Append(key);
                        break;
                    case HandStrengthCardOperator op:
                        sb.Append(ToExpression(op.Operator));
                        break;
                    case HandStrengthCard inner:
                        sb.Append("(");
                        AppendCard(sb, inner, cells);
                        sb.Append(")");
                        break;
                }
            }

            return sb;
        }

        private static string ToExpression(HandStrengthOperators op)
        {
            switch (op)
            {
                case HandStrengthOperators.And:
                    return " and ";
                case HandStrengthOperators.Or:
                    return " or ";
                case HandStrengthOperators.Not:
                    return "!";
                case HandStrengthOperators.AndNot:
                    return " and !";
                case HandStrengthOperators.OrNot:
                    return " or !";
                default:
                    return " ";
            }
        }

        public override string ToString()
        {
            return BaseFilter?.Name;
        }
    }
}
