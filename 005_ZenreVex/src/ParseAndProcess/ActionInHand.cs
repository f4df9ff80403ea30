using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// One player's action in a hand. The parsed fields come from the hand history; the rest are
    /// filled by Hand.Process.
    /// </summary>
    public class ActionInHand
    {
        public ActionInHand()
        {
        }

        public ActionInHand(ActionParsedData parsedData)
        {
            ParsedData = parsedData;
            Nickname = parsedData.Nickname;
            Street = parsedData.Street;
            // An action without a parsed type (an all-in or a capped action) gets its type in
            // Hand.Process.
            if (parsedData.Type.HasValue)
                Type = parsedData.Type.Value;
            Amount = parsedData.Amount ?? 0;
        }

        public ActionParsedData ParsedData { get; set; }

        public string Nickname { get; set; }
        public ActionTypes Type { get; set; }
        public double Amount { get; set; }
        public Streets Street { get; set; }
        public Positions Position { get; set; }
        public string ShortAbbr { get; set; }
        public string PreviousActionStamp { get; set; }
        public int IndexOnStreet { get; set; }

        public bool IsAllin { get; set; }
        public bool IsAlmostAllin { get; set; }

        public bool IsHero { get; set; }
        public bool IsHeroLeftInHand { get; set; }
        public bool IsHeroByConfigLeftInHand { get; set; }
        public bool IsReg { get; set; }
        public bool IsFish { get; set; }
        public bool IsFishOrAtLeast2RegsLeft { get; set; }
        public bool DoesOnlyUserLeftAsOpponent { get; set; }
        public bool IsRegVsFishAction { get; set; }
        public bool PostedStraddle { get; set; }

        public byte PlayersLeftInHand { get; set; }
        public List<string> VillainsLeftInHand { get; set; }

        public double InitialPotOnStreet { get; set; }
        public double PotBeforeAction { get; set; }
        public double EffPotBeforeAction { get; set; }

        public double Stacksize { get; set; }
        public double StacksizeToInitialPot { get; set; }
        public double StacksizeInBB { get; set; }
        public double StacksizeInM { get; set; }

        public double EffStacksize { get; set; }
        public double EffStacksizeInBB { get; set; }
        public double EffStacksizeInM { get; set; }
        public double EffStacksizeToInitPot { get; set; }
        public double EffStacksizeToPot { get; set; }
        public double EffStacksizeToPrevAction { get; set; }
        public double EffStacksizeAmongVpiped { get; set; }
        public double EffStacksizeAmongVpipedInBB { get; set; }
        public double EffStacksizeAmongVpipedInM { get; set; }

        public double AmountEff { get; set; }
        public double AmountEffInBB { get; set; }
        public double AmountEffInM { get; set; }
        public double AmountToCall { get; set; }
        public double AmountInvestedByAction { get; set; }
        public double AmountToEffectiveStack { get; set; }
        public double AmountToInitialPot { get; set; }
        public double AmountToPot { get; set; }
        public double AmountToPrevAction { get; set; }
        public double BetAmountEff { get; set; }
        public double InvestmentInHand { get; set; }

        public bool IsInPositionToPlayersVpiped { get; set; }
        public bool IsOutOfPositionToPlayersVpiped { get; set; }
        public bool IsInPositionToPlayersLeft { get; set; }
        public bool IsOutOfPositionToPlayersLeft { get; set; }

        public Range PossibleBetAmountRange { get; set; } = new Range(0, 0);
        public Range PossibleRaiseAmountRange { get; set; } = new Range(0, 0);
        public bool IsRaisePossible { get; set; }
        public bool IsRaiseNotAllinPossible { get; set; }
        public bool IsCallAllinPossible { get; set; }
        public bool IsCallNotAllinPossible { get; set; }

        public bool HadLimpOpportunity { get; set; }
        public bool NotFoldHappedBefore { get; set; }
        public bool IsFirstRaiseActionOnStreet { get; set; }
        public bool IsFirstRaiseActionOnStreetPossible { get; set; }
        public bool IsNotFirstIn { get; set; }
        public bool IsLimp { get; set; }
        public bool IsFirstPlayersActionOnStreet { get; set; }
        public bool IsLastPlayersActionOnStreet { get; set; }
        public bool IsLastNotFoldActionOnStreet { get; set; }
        public bool IsDynamicallyProcessed { get; set; }

        public ActionInHand PreviousNonFoldAction { get; set; }
        public ActionInHand NextPlayersAction { get; set; }
        public ActionInHand NextVpipedVillainsAction { get; set; }
        public PlayerInHand NextPlayerToAct { get; set; }

        public override string ToString()
        {
            return $"{Nickname} {Type.ToShortAbr()} {Amount} {(IsAllin ? "AI" : null)} {Street}";
        }
    }
}
