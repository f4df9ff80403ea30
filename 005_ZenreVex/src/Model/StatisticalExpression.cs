using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Common;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A formula over filter statistics, such as "Cases(12) / Opps(12) * 100" or
    /// "Value(3) &gt; 20 &amp;&amp; Value(7) &lt; 10". Filters are referenced by id in Value; FiltersIds
    /// lists the ids used. ExpressionHelper evaluates it.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class StatisticalExpression
    {
        /// <summary>
        /// Names of the functions a formula may call, each taking one filter.
        /// </summary>
        private static readonly string[] FunctionNames = { "Value", "Cases", "Opps", "WonHandCases", "WentToSDCases", "WonHandAtSDCases" };

        [ProtoMember(1)]
        public string Value;

        [ProtoMember(2)]
        public List<int> FiltersIds = new List<int>();

        public StatisticalExpression()
        {
        }

        public StatisticalExpression(string value, IEnumerable<int> filtersIds)
        {
            Value = value;
            FiltersIds = filtersIds.ToList();
        }

        /// <summary>
        /// Turns a formula written with filter names ("Cases(Raise 1st) / Opps(Raise 1st)") into
        /// the stored form with filter ids. An argument that is a number is taken as an id
        /// already. An unknown filter name throws ArgumentException.
        /// </summary>
        public static StatisticalExpression ParseNames(string text)
        {
            var ids = new List<int>();
            if (text == null)
                return new StatisticalExpression(null, ids);

            var result = new StringBuilder();
            int position = 0;
            while (position < text.Length)
            {
                var call = FindNextCall(text, position);
                if (call == null)
                {
                    result.Append(text, position, text.Length - position);
                    break;
                }

                int openIndex = call.Item1;
                int closeIndex = FindClosingBracket(text, openIndex);
                if (closeIndex < 0)
                    throw new ArgumentException(string.Format("')' is missing after position {0}", openIndex));

                string argument = text.Substring(openIndex + 1, closeIndex - openIndex - 1).Trim();
                int id;
                if (!int.TryParse(argument, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                {
                    var filter = Workflow.Get<Repository<Filter>>().GetByName(argument);
                    if (filter == null)
                        throw new ArgumentException(string.Format("Filter \"{0}\" is not found", argument));

                    id = filter.Id;
                }

                ids.Add(id);
                result.Append(text, position, openIndex + 1 - position);
                result.Append(id.ToString(CultureInfo.InvariantCulture));
                result.Append(')');
                position = closeIndex + 1;
            }

            return new StatisticalExpression(result.ToString(), ids.Distinct());
        }

        /// <summary>
        /// Index of the '(' of the next call of a known function at or after start, or null.
        /// </summary>
        private static Tuple<int> FindNextCall(string text, int start)
        {
            int best = -1;
            foreach (var name in FunctionNames)
            {
                int index = start;
                while ((index = text.IndexOf(name, index, StringComparison.Ordinal)) >= 0)
                {
                    bool startsWord = index == 0 || !char.IsLetterOrDigit(text[index - 1]);
                    int afterName = index + name.Length;
                    while (afterName < text.Length && char.IsWhiteSpace(text[afterName]))
                        afterName++;

                    if (startsWord && afterName < text.Length && text[afterName] == '(')
                    {
                        if (best < 0 || afterName < best)
                            best = afterName;
                        break;
                    }

                    index += name.Length;
                }
            }

            return best < 0 ? null : Tuple.Create(best);
        }

        /// <summary>
        /// Matching ')' for the '(' at openIndex, so names holding brackets ("Raise (BTN)") stay
        /// whole; -1 when there is none.
        /// </summary>
        private static int FindClosingBracket(string text, int openIndex)
        {
            int depth = 0;
            for (int i = openIndex; i < text.Length; i++)
            {
                if (text[i] == '(')
                    depth++;
                else if (text[i] == ')' && --depth == 0)
                    return i;
            }

            return -1;
        }
    }
}
