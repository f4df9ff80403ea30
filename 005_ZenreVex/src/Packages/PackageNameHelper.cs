/*
 * Builds and edits stat names shaped like "Name [p1; p2]", where the bracketed part holds
 * semicolon-separated parameters such as positions, bet sizings or labels like IP and HU. Each
 * setter reads the current list with GetParameters, clears the category it owns, adds the new
 * value and rebuilds the name through ReplaceParameters, which strips the brackets and hands the
 * list to SetParameters. SetParameters sorts the list with StatParameterPriorityComparer, so where
 * a value was inserted does not decide its final place. AddSuffix, AddAction and AddStreet grow
 * the name part and insert text before " [", so any parameters stay at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Packages
{
    public class PackageNameHelper
    {
        /// <summary>
        /// The position string is inserted at index 0, but SetParameters re-sorts the list, so the
        /// comparer decides where it lands.
        /// </summary>
        public static string SetPositions(Positions playerPositions, string statName)
        {
            var positions = GetParameters(statName);
            positions.Remove(IsPositionParameter);
            positions.Insert(0, playerPositions.ToStringRepresentation());
            return ReplaceParameters(statName, positions);
        }

        /// <summary>
        /// The mask of all eleven Positions flags stands for "any position": if both sides are that
        /// mask the call throws, if one side is it the call falls back to the one-sided setter, and
        /// otherwise it writes a single "X vs Y" parameter.
        /// </summary>
        public static string SetPositionsVsPositions(Positions playerPositions, Positions villainPositions, string statName)
        {
            if (villainPositions == (Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB)
                && playerPositions == (Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB))
                throw new InvalidOperationException("Can't build stat name for all vs all positions");
            if (villainPositions == (Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB))
                return SetPositions(playerPositions, statName);
            if (playerPositions == (Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB))
                return SetVsPositions(villainPositions, statName);
            
            var parameters = GetParameters(statName);
            parameters.Remove(IsPositionParameter);
            parameters.Insert(0, $"{playerPositions.ToStringRepresentation()} vs {villainPositions.ToStringRepresentation()}");
            return ReplaceParameters(statName, parameters);
        }

        public static string SetVsPositions(Positions villainPositions, string statName)
        {
            var parameters = GetParameters(statName);
            parameters.Remove(IsPositionParameter);
            parameters.Insert(0, $"vs {villainPositions.ToStringRepresentation()}");
            return ReplaceParameters(statName, parameters);
        }

        /// <summary>
        /// The new value is appended and then sorted with the rest. For example left 2 and right 5
        /// give "2-5bb", while left 2 with positive infinity as right gives the open-ended "2bb+".
        /// </summary>
        public static string SetBetSizingInBB(double left, double right, string statName)
        {
            var parameters = GetParameters(statName);
            parameters.Remove(IsBetSizingParameter);
            var newParamValue = left.ToString();

            if (!double.IsPositiveInfinity(right))
                newParamValue += "-" + right + "bb";
            else
                newParamValue += "bb+";
                
            parameters.Add(newParamValue);

            return ReplaceParameters(statName, parameters);
        }

        public static bool ContainsParameters(string statName)
        {
            // Only the opening bracket is checked, so a name with '[' but no ']' still counts as
            // having parameters.
            return statName.Contains('[');
        }

        public static bool ContainsPosition(string statName)
        {
            var parameters = GetParameters(statName);
            return parameters.Any(IsPositionParameter);
        }

        public static bool IsPositionParameter(string parameter)
        {
            // The test is a substring match against every Positions name and is case-sensitive, so
            // "vs BB" counts as a position parameter but a sizing like "2bb" does not.
            return EnumHelper.GetValues<Positions>().Any(x => parameter.Contains(x.ToString()));
        }

        public static bool IsBetSizingParameter(string parameter)
        {
            return parameter.Contains("bb");
        }

        public static List<string> GetParameters(string statName)
        {
            string parametersString = GetParametersString(statName);
            // For "Stat [ IP ; HU ]" this gives ["IP", "HU"]. When GetParametersString yields
            // null, the result is an empty list rather than null.
            List<string> parameters = parametersString?.Split(';').ToList(x => x.Trim());
            return parameters ?? new List<string>();
        }

        public static string GetParametersString(string statName)
        {
            return statName.BetweenFirstAndNext("[", "]")?.Trim();
        }

        public static string RemoveParameters(string statName)
        {
            if (!ContainsParameters(statName))
                return statName;
            // The first '[' and first ']' mark the span to cut. For "Stat [IP; HU]" the indexes 5
            // and 13 remove nine characters, leaving "Stat" after trimming. String.Remove throws
            // if ']' is missing or comes before '['.
            var startIndex = statName.IndexOf('[');
            var endIndex = statName.IndexOf(']');
            return statName.Remove(startIndex, endIndex - startIndex + 1).Trim();
        }

        public static string SetParameters(string statName, IEnumerable<string> parameters)
        {
            var enumerable = parameters as string[] ?? parameters.ToArray();
            var pars = enumerable.ToList();
            // With no parameters the name is returned without brackets, so a ReplaceParameters
            // call that clears every parameter turns "VPIP [BTN]" into "VPIP".
            if (!enumerable.Any())
                return statName;
            pars.Sort(new StatParameterPriorityComparer());
            string parametersString = pars.AggregateToStr("; ").Trim();
            return $"{statName} [{parametersString}]";
        }

        public static string ReplaceParameters(string statName, IEnumerable<string> parameters)
        {
            return SetParameters(RemoveParameters(statName), parameters);
        }

        public static string ReplaceParameters(string statName, string parameters)
        {
            // Unlike the list overload, this one neither sorts nor skips empty input, so an empty
            // string still produces " []".
            return RemoveParameters(statName).Trim() + " [" + parameters + "]";
        }

        public static string AddParameter(string statName, string parameter)
        {
            var parameters = GetParameters(statName);
            parameters.Add(parameter);
            statName = RemoveParameters(statName);
            return SetParameters(statName, parameters);
        }

        public static string AddSuffix(string statName, string suffix)
        {
            if (statName == null)
                return suffix;

            // The suffix goes just before " [", so "Fold [IP]" with suffix "X" becomes "FoldX
            // [IP]". Without parameters it is appended at the end.
            var paramIdx = statName.IndexOf(" [", StringComparison.Ordinal);
            return paramIdx != -1 ? statName.Insert(paramIdx, suffix) : statName + suffix;
        }

        public static string AddAction(string statName, ActionTypes action)
        {
            if (statName == null)
                return AddSuffix(statName, action.ToString());

            // A hyphen separates chained actions when the bare name already ends with any
            // ActionTypes name or with Limp, Donk or CBet, so "CBet" plus Fold gives "CBet-Fold".
            if (EnumHelper.GetValues<ActionTypes>().Select(x => x.ToString()).Union(new List<string>() {"Limp", "Donk", "CBet"}).Any(x => RemoveParameters(statName).Trim().EndsWith(x.ToString())))
                return AddSuffix(statName, "-" + action);

            return AddSuffix(statName, action.ToString());
        }

        public static string AddStreet(string statName)
        {
            // If the bare name already ends in a street separator, only a space is added.
            // Otherwise the first street gets ": " and later ones " | ", as in "Preflop" turning
            // into "Preflop: ". The ':' test scans the whole string, including the brackets.
            if (RemoveParameters(statName).Trim().EndsWith("|") || RemoveParameters(statName).Trim().EndsWith(":"))
                return AddSuffix(statName, " ");

            return AddSuffix(statName, statName.Contains(":") ? " | " : ": ");
        }

        public static string RemoveDuplicatePars(string statName)
        {
            // Distinct drops repeated parameters, and the remaining list is then re-sorted by
            // SetParameters.
            return ReplaceParameters(statName, GetParameters(statName).Distinct());
        }

        public static string SortParameters(string statName)
        {
            if (string.IsNullOrEmpty(statName))
                throw new ArgumentException("Value cannot be null or empty.", nameof(statName));

            // This descending order is not kept, because ReplaceParameters passes the list through
            // SetParameters, which sorts it again in ascending comparer order.
            List<string> parameters = GetParameters(statName)?.OrderByDescending(x => x, new StatParameterPriorityComparer()).ToList();
            if (parameters != null && parameters.Count > 0)
                return ReplaceParameters(statName, parameters);
            return statName;
        }

        public static string AddSpaceAfter(string str, string statName)
        {
            // One pass collapses double spaces, so "a:b" and "a: b" both become "a: b" for str
            // ":".
            return statName.Replace(str, str + " ").Replace("  ", " ");
        }
    }
    
    /// <summary>
    /// Orders parameters for SetParameters, placing labels from the priority list first, then bet
    /// sizings, then positions. A label that is neither a position, a sizing nor a listed entry
    /// throws.
    /// </summary>
    public class StatParameterPriorityComparer : IComparer<string>
    {
        /// <summary>
        /// The index in this list is a label's rank, so a lower index sorts earlier. Entries are
        /// matched by exact string equality.
        /// </summary>
        private static List<string> _parametersPriority = new List<string>
        {
            "IP",
            "OOP",
            "HU",
            "Multipot",
            "vs Hero",
            "Deep Stacks",
            "In the middle",
            "3 players left",
            "2 players left",
            "3 players",
            "4+ players",
            "BSS",
            "MSS",
        };

        public int Compare(string x, string y)
        {
            if (x == y)
                return 0;
            // Position and sizing checks come before the list lookup, so such parameters never
            // need a priority entry. Any position compares greater than every other kind.
            if (PackageNameHelper.IsPositionParameter(x))
                return 1;
            if (PackageNameHelper.IsPositionParameter(y))
                return -1;
            if (PackageNameHelper.IsBetSizingParameter(x))
                return 1;
            if (PackageNameHelper.IsBetSizingParameter(y))
                return -1;

            int o1Priority = _parametersPriority.IndexOf(x);
            int o2Priority = _parametersPriority.IndexOf(y);

            if (o1Priority == -1)
                throw new InvalidOperationException($"Undefined priority for parameter \"{x}\"");
            if (o2Priority == -1)
                throw new InvalidOperationException($"Undefined priority for parameter \"{y}\"");

            // For "IP" against "HU" the indexes are 0 and 2, giving -1, so IP sorts before HU.
            return o1Priority.CompareTo(o2Priority);
        }
    }
}
