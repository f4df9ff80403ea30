/*
 * Turns a BuyinRake row title into display text. CanConvert checks the title's type, and Convert
 * needs a boxed BuyinRake.
 */
using System;
using System.Windows;

namespace ZenreVex.DataView
{
	using Common;
	using Properties;
    public class BuyinsReportRowTitleConverter : IReportRowTitleConverter
    {
        #region IReportRowTitleConverter Members

        public string Convert(object rowTitle)
        {
            var buyInRake = (BuyinRake)rowTitle;
            var currAbbr = buyInRake.Currency.ToAbbreviation();

            if (!buyInRake.BuyIn.HasValue)
            {
                // Rows without a known buy-in show the shared undefined label.
                return Common.Undefined;
            }

            // Points tournaments show only the buy-in. Other currencies show buy-in plus rake, so
            // abbreviation A with 10 and 1 gives A10+A1.
            if (buyInRake.Currency == ZenreVex.Poker.Currencies.Points)
                return string.Format("{0}{1}", buyInRake.Currency.ToAbbreviation(), buyInRake.BuyIn);

            return String.Format("{0}{1}+{2}{3}", currAbbr, buyInRake.BuyIn, currAbbr, buyInRake.Rake);

        }

        public bool CanConvert(object rowTitle)
        {
            return rowTitle is BuyinRake;
        }

        #endregion
    }
}
