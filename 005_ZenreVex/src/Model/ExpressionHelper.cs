using System;
using System.Globalization;
using NCalc;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;

namespace ZenreVex.Model
{
    /// <summary>
    /// Evaluates a StatisticalExpression (with NCalc) over the statistics of one player. The
    /// functions read the stat of the filter given as argument: Value (percent of cases to
    /// opportunities, NaN without opportunities), Cases, Opps, WonHandCases, WentToSDCases and
    /// WonHandAtSDCases. A filter without statistics counts as zero everywhere.
    /// </summary>
    public static class ExpressionHelper
    {
        /// <summary>
        /// The result of the formula (a number or a bool). Errors in the formula throw.
        /// </summary>
        public static object Evaluate(StatisticalExpression expression, GameTypeStatData gameTypeStatData)
        {
            return Evaluate(expression, filterId => gameTypeStatData?.GetStatData(filterId));
        }

        /// <summary>
        /// Like Evaluate, but null when the formula cannot be evaluated.
        /// </summary>
        public static object TryEvaluate(StatisticalExpression expression, GameTypeStatData gameTypeStatData)
        {
            try
            {
                return Evaluate(expression, gameTypeStatData);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Evaluates over statistics keyed by the filters' short ids (range research). A formula
        /// that cannot be evaluated gives false, so the player is not picked.
        /// </summary>
        public static object TryEvaluate(StatisticalExpression expression, PsdStatMap psdStatMap)
        {
            try
            {
                return Evaluate(expression, filterId =>
                {
                    StatData statData = null;
                    psdStatMap?.Data?.TryGetValue(filterId.GetFilterShortId(), out statData);
                    return statData;
                });
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Evaluates the formula with every statistic set to 1, to check its syntax and the type
        /// of its result. Errors in the formula throw.
        /// </summary>
        public static object TestEvaluate(StatisticalExpression expression)
        {
            var testData = new StatData { Cases = 1, Opportunities = 1, WonHandCases = 1, WentToSdCases = 1, WonHandAtSdCases = 1 };
            return Evaluate(expression, filterId => testData);
        }

        private static object Evaluate(StatisticalExpression expression, Func<int, StatData> getStatData)
        {
            var ncalcExpression = new Expression(expression.Value, CultureInfo.InvariantCulture);
            ncalcExpression.EvaluateFunction += (name, args) =>
            {
                int filterId = Convert.ToInt32(args.Parameters.Evaluate(0), CultureInfo.InvariantCulture);
                StatData statData = getStatData(filterId);
                args.Result = GetFunctionValue(name, statData);
            };

            return ncalcExpression.Evaluate();
        }

        private static double GetFunctionValue(string name, StatData statData)
        {
            switch (name)
            {
                case "Value":
                    return statData?.StatValueDouble() ?? double.NaN;
                case "Cases":
                    return statData?.Cases ?? 0;
                case "Opps":
                    return statData?.Opportunities ?? 0;
                case "WonHandCases":
                    return statData?.WonHandCases ?? 0;
                case "WentToSDCases":
                    return statData?.WentToSdCases ?? 0;
                case "WonHandAtSDCases":
                    return statData?.WonHandAtSdCases ?? 0;
                default:
                    throw new ArgumentException(string.Format("Unknown function {0}", name));
            }
        }
    }
}
