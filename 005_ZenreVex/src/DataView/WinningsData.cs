/*
 * Accumulates winnings, all-in EV, rake and hand count into running totals, in chips for
 * tournaments or in one currency for cash games. Add(ReportHandData) adds hands one at a time, and
 * Add(WinningsData) merges whole totals, converting between currencies but refusing to mix chips
 * with money. Big-blind totals and hand counts are always summed directly, and the win rates per
 * hundred hands are derived from them.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
	public class WinningsData
	{
		public double AmountWon { get; set; }
		public double AllinEv { get; set; }

		public double AmountWonInBB { get; set; }
		public double AllInEvInBB { get; set; }

		public double RakePaid { get; set; }
		public int HandsCount { get; set; }

		/// <summary>
		/// Amount won in BB divided by (Hands count / 100), rounded to one decimal. 
		/// </summary>
		public double WinRate => HandsCount <= 0 ? 0.0 : (AmountWonInBB * 100.0 / HandsCount).Rounded(1);
		/// <summary>
		/// Uses the same per-hundred-hands formula on all-in EV: AllInEvInBB 15 over 300 hands
		/// gives 15 × 100 / 300 = 5.0, and no hands gives 0.
		/// </summary>
		public double EvWinRate => HandsCount <= 0 ? 0.0 : (AllInEvInBB * 100.0 / HandsCount).Rounded(1);

		public AmountUnits AmountUnits { get; set; }
		public Currencies Currency { get; set; }

		/// <summary>
		/// Empty totals; tournament totals are kept in chips, cash totals in the given currency.
		/// </summary>
		public WinningsData(bool isTourney, Currencies currency)
		{
			Currency = currency;
			// Currency is kept even for tournaments, where AmountUnits is Chip.
			AmountUnits = isTourney ? AmountUnits.Chip : currency.ToAmountUnits();
		}

		/// <summary>
		/// Totals holding one hand; cash amounts are kept in the main currency.
		/// </summary>
		public WinningsData(ReportHandData reportHandData)
			: this(reportHandData.IsTourney, ConfigCurrencies.I.MainCurrency)
		{
			Add(reportHandData);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WinningsData Add(ReportHandData reportHandData)
		{
			// Tournament chips are summed as they are and no rake is added; cash amounts are
			// converted from the hand's currency to this total's currency, then divided by 100.
			if (reportHandData.IsTourney)
			{
				AmountWon += reportHandData.AmountWon;
				AllinEv += reportHandData.AmountWon + reportHandData.AllInEvDiff;
			}
			else
			{
				AmountWon += reportHandData.AmountWon.ConvertCurrencies(reportHandData.Currency, Currency) / 100.0;
				AllinEv += (reportHandData.AmountWon + reportHandData.AllInEvDiff).ConvertCurrencies(reportHandData.Currency, Currency) / 100.0;
				RakePaid += reportHandData.RakePaid.ConvertCurrencies(reportHandData.Currency, Currency) / 100.0;
			}

			// Big-blind figures use the unconverted amount, so they come out the same for chips
			// and for any currency.
			AmountWonInBB += reportHandData.AmountWon / (double)reportHandData.BBAmount;
			AllInEvInBB += (reportHandData.AmountWon + reportHandData.AllInEvDiff) / (double)reportHandData.BBAmount;
			HandsCount++;

			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WinningsData Add(WinningsData data)
		{
			// Differing units are allowed only between two currencies; these totals are already
			// scaled, so they are converted without the division by 100.
			if (data.AmountUnits != AmountUnits)
			{
				if (data.AmountUnits.IsCurrency() && AmountUnits.IsCurrency())
				{
					AmountWon += data.AmountWon.ConvertCurrencies(data.Currency, Currency);
					RakePaid += data.RakePaid.ConvertCurrencies(data.Currency, Currency);
					AllinEv += data.AllinEv.ConvertCurrencies(data.Currency, Currency);
				}
				else
					throw new InvalidOperationException($"Trying to combine WinningsData in {AmountUnits} with  {data.AmountUnits}");
			}
			else
			{
				AmountWon += data.AmountWon;
				RakePaid += data.RakePaid;
				AllinEv += data.AllinEv;
			}

			AmountWonInBB += data.AmountWonInBB;
			AllInEvInBB += data.AllInEvInBB;
			HandsCount += data.HandsCount;
			
			return this;
		}
	}
}
