/*
 * Copies the flags and names parsed from a table title onto a hand, halving both blinds for limit
 * games and adding tournament info only when the title marks a tournament that the hand does not.
 */
using System.Runtime.CompilerServices;
using ClientServerCommon;

using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using JetBrains.Annotations;

namespace ZenreVex.Hud
{
	public class DynamicParseHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ReadTitleData(Hand hand, [NotNull] TableTitleData titleData)
		{
			hand.IsZoom = titleData.IsZoom;
			hand.TableTitle = titleData.TableTitle;
			hand.TableName = titleData.TableName;

			if (titleData.IsLimit)
			{
				// For example, a BB of 40 becomes 20.
				hand.BBAmount /= 2;
				hand.SBAmount /= 2;
			}

			if (!hand.IsTourney && titleData.IsTourney)
			{
				// Converts cents to the buy-in, so 4500 gives 45; a null BuyinInCents gives 0.
				hand.TournamentInfo = new HandTournamentInfo() { BuyIn = (titleData.BuyinInCents / 100) ?? 0 };
			}

			hand.IsCap = titleData.IsCap;
			hand.IsLimit = titleData.IsLimit;
			hand.IsOmaha = titleData.IsOmaha;
			hand.IsTourney = titleData.IsTourney;
		}
	}
}
