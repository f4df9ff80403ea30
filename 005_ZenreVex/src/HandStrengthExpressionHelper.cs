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

                lock (LongCache)
                {
                    // Read and written only under the lock; a Dictionary is not safe for a read
                    // during another thread's Add.
                    if (!LongCache.TryGetValue(expression, out value))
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

                lock (ShortCache)
                {
                    if (!ShortCache.TryGetValue(expression, out value))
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
