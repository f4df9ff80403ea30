/*
 * Holds one player's cash-game results both in the main currency and in big blinds, serialized
 * with protobuf under fixed member numbers. FromPlayerInHand builds a single-hand record, Add sums
 * records, and the win-rate properties derive big blinds per 100 hands from the summed totals.
 */
using System.Runtime.CompilerServices;
using ProtoBuf;
using ZenreVex.ParseAndProcess;
using ZenreVex.Config;
using ZenreVex.Common;

namespace ZenreVex.DataModel
{
	[ProtoContract]
	public class PlayerStatisticsWinData
	{
		/// <summary>
		/// Net won in MainCurrency.
		/// </summary>
		[ProtoMember(1)]
		public double NetWon { get; set; }

		/// <summary>
		/// AllInEv in MainCurrency.
		/// </summary>
		[ProtoMember(2)]
		public double AllinEv { get; set; }

		[ProtoMember(3)]
		public double NetWonFromHero { get; set; }


		[ProtoMember(4)]
		public double NetWonInBB { get; set; }

		[ProtoMember(5)]
		public double AllinEvInBB { get; set; }

		[ProtoMember(6)]
		public int HandsCount { get; set; }

		#region Calculated stats

		/// <summary>
		/// In bb.
		/// </summary>
		public double WinRate
		{
			// Big blinds per 100 hands: 12 bb over 400 hands gives 1200 / 400 = 3; with no hands
			// it returns 0 instead of dividing.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.HandsCount > 0 ? ((this.NetWonInBB * 100) / this.HandsCount) : 0; }
		}

		/// <summary>
		/// In bb.
		/// </summary>
		public double EvWinRate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.HandsCount > 0 ? ((this.AllinEvInBB * 100) / this.HandsCount) : 0; }
		}

		#endregion

		/// <summary>
		/// Merges another record in place by summing every stored field, so rates read afterward
		/// reflect the combined hands.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Add(PlayerStatisticsWinData data)
		{
			this.NetWon += data.NetWon;
			this.AllinEv += data.AllinEv;
			this.NetWonFromHero += data.NetWonFromHero;
			this.NetWonInBB += data.NetWonInBB;
			this.AllinEvInBB += data.AllinEvInBB;
			this.HandsCount += data.HandsCount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerStatisticsWinData Clone()
		{
			return new PlayerStatisticsWinData()
			{
				NetWon = this.NetWon,
				AllinEv = this.AllinEv,
				NetWonFromHero = this.NetWonFromHero,
				NetWonInBB = this.NetWonInBB,
				AllinEvInBB = this.AllinEvInBB,
				HandsCount = this.HandsCount,
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static PlayerStatisticsWinData FromPlayerInHand(PlayerInHand player, Hand hand)
		{
			// Money fields are converted from the hand's currency to the main currency. The
			// big-blind fields below divide raw hand-currency amounts by the big blind, so they
			// need no conversion: 5 won at a 0.5 blind gives 10 bb.
			double wonInHand = player.AmountWonInHand.ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency);

			return new PlayerStatisticsWinData
			{
				HandsCount = 1,
				NetWon = wonInHand,
				AllinEv = wonInHand + player.AllInEvDiff.ConvertCurrencies(hand.Currency,
					ConfigCurrencies.I.MainCurrency),
				NetWonFromHero = player.AmountWonFromHero.ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency),
				NetWonInBB = player.AmountWonInHand / hand.BBAmount,
				AllinEvInBB = (player.AmountWonInHand + player.AllInEvDiff) / hand.BBAmount
			};
		}
	}
}
