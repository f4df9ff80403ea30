using System.Collections.Generic;
using NCalc;

namespace ZenreVex
{
    /// <summary>
    ///     Class provide evaluation of formulas for hand name detection
    /// </summary>
    public class HandStrengthExpressionHelper
    {
        /// <summary>
        ///     Cache of short formulas
        /// </summary>
        public static Dictionary<string, bool> ShortCache;

        /// <summary>
        ///     Cache of long formulas
        /// </summary>
        public static Dictionary<string, bool> LongCache;

        /// <summary>
        ///     Static constructor
        /// </summary>
        static HandStrengthExpressionHelper()
        {
            LongCache = new Dictionary<string, bool>();
            ShortCache = new Dictionary<string, bool>();
        }

        /// <summary>
        ///     Evaluates formula
        /// </summary>
        public static bool Evaluate(string expression)
        {
            // Any 4-character expression yields true and any 5-character one yields false, without
            // parsing.
            if (expression.Length == 4)
                return true;

            if (expression.Length == 5)
                return false;

            // this formulas are not so popular
            if (expression.Length > 25)
            {
                bool value;

                if (LongCache.TryGetValue(expression, out value))
                    return value;

                lock (LongCache)
                {
                    // Checked again under the lock because Dictionary.Add throws on a duplicate
                    // key if another thread added it first.
                    if (!LongCache.ContainsKey(expression))
                    {
                        // Keys keep their original case but evaluation uses lower case, so
                        // differently cased inputs get separate entries. NCalc's own cache is off
                        // because results are cached here. A result that cannot convert to bool
                        // throws, and nothing is cached.
                        value = System.Convert.ToBoolean(new Expression(expression.ToLower(), ExpressionOptions.NoCache).Evaluate());
                        LongCache.Add(expression, value);
                    }

                    return value;
                }
            }

            {
                bool value;

                if (ShortCache.TryGetValue(expression, out value))
                    return value;

                lock (ShortCache)
                {
                    if (!ShortCache.ContainsKey(expression))
                    {
                        value = System.Convert.ToBoolean(new Expression(expression.ToLower(), ExpressionOptions.NoCache).Evaluate());
                        ShortCache.Add(expression, value);
                    }

                    return value;
                }
            }
        }
    }
}
