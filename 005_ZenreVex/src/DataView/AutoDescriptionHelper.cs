using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Documents;
using ZenreVex.Common;
using ZenreVex.Model;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Readable descriptions of filter conditions (action parameters and hand options) for the
    /// filter auto description. Parameters named "...Left"/"...Right" are the two ends of one
    /// range and are described together ("Amount in BB: 2 - 5"); any other parameter is a flag
    /// ("Is fish", or "Not is fish" for 0).
    /// </summary>
    public static class AutoDescriptionHelper
    {
        private const string LeftSuffix = "Left";
        private const string RightSuffix = "Right";

        /// <summary>
        /// One run per condition, in the order of the parameters; getTitle gives the title of a
        /// parameter (for a range it is called with the first end met).
        /// </summary>
        public static IEnumerable<Run> GetDescription<T>(Dictionary<T, double> pars, Func<T, string> getTitle) where T : struct, Enum
        {
            var font = ConfigFilterDescription.I.DetailsFont;
            var described = new HashSet<string>();

            foreach (var par in pars)
            {
                string name = par.Key.ToString();
                string stem = GetRangeStem(name);
                if (stem == null)
                {
                    string title = getTitle(par.Key);
                    yield return new Run(par.Value != 0 ? title : ZenreVex.Properties.Common.Not + " " + title).WithFontOptions(font);
                    continue;
                }

                if (!described.Add(stem))
                    continue;

                double left = GetValue(pars, stem + LeftSuffix, 0);
                double right = GetValue(pars, stem + RightSuffix, double.PositiveInfinity);
                yield return new Run(getTitle(par.Key) + ": " + new Range(left, right).ToStringRounded()).WithFontOptions(font);
            }
        }

        public static string GetDescription(ActionParameters par)
        {
            return GetTitle(par.ToString());
        }

        public static string GetDescription(HandOptionParameters par)
        {
            return GetTitle(par.ToString());
        }

        /// <summary>
        /// "Title: left - right", the title being the string named name in the resource class
        /// resourceType (the name itself when there is none); null for a range from 0 to infinity.
        /// </summary>
        public static string GetRangeDescription(Range range, string name, Type resourceType)
        {
            string title = resourceType.GetProperty(name)?.GetValue(null, null) as string ?? SplitWords(name);
            return range?.GetDescription(title, 2);
        }

        /// <summary>
        /// The resource string named like the parameter (its range ends stripped), or the name
        /// split into words.
        /// </summary>
        private static string GetTitle(string name)
        {
            string stem = GetRangeStem(name) ?? name;

            return ZenreVex.Properties.FilterEditor.ResourceManager.GetString(stem, ZenreVex.Properties.FilterEditor.Culture)
                ?? ZenreVex.Properties.PopupHudEditor.ResourceManager.GetString(stem, ZenreVex.Properties.PopupHudEditor.Culture)
                ?? SplitWords(stem);
        }

        private static string GetRangeStem(string name)
        {
            if (name.EndsWith(LeftSuffix, StringComparison.Ordinal))
                return name.Substring(0, name.Length - LeftSuffix.Length);
            if (name.EndsWith(RightSuffix, StringComparison.Ordinal))
                return name.Substring(0, name.Length - RightSuffix.Length);

            return null;
        }

        private static double GetValue<T>(Dictionary<T, double> pars, string name, double defaultValue) where T : struct, Enum
        {
            T key;
            double value;
            return Enum.TryParse(name, out key) && pars.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// "AmountInBB" gives "Amount In BB": a space goes before a capital that follows a small
        /// letter or a digit.
        /// </summary>
        private static string SplitWords(string name)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                if (i > 0 && char.IsUpper(name[i]) && char.IsLetterOrDigit(name[i - 1]) && !char.IsUpper(name[i - 1]))
                    sb.Append(' ');

                sb.Append(name[i]);
            }

            return sb.ToString();
        }
    }
}
