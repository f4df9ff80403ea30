/*
 * Holds the per-hand state of a parsed poker hand: stakes, ante and straddle, seating, game-type
 * flags, players and the raw hand-history text. Most values are plain settable properties; a few
 * are computed from them, such as the straddle checks, which read PlayerOnStraddle, and GameType,
 * which reads GameTypeOption.
 */
using System;
using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;

using System.Text;

namespace ZenreVex.ParseAndProcess
{
   public partial class Hand
   {
      [LogIgnore]
      public HandParseResult ParseResult { get; set; }

      [Initial]
      public Rooms Room { get; set; }

      [Dynamic]
      public int ActivePlayersCount { get; set; }

      /// <summary>
      /// Starts at -1, a value no real player count can take, until some code assigns an estimate.
      /// </summary>
      public int EstimatedActivePlayersCountInNextHand { get; set; } = -1;

      [Initial]
      public Currencies Currency { get; set; }

      [Initial]
      public double Ante { get; set; }

      /// <summary>
      /// Expresses the ante in big blinds, e.g. Ante 0.5 with BBAmount 2 gives 0.25.
      /// </summary>
      public double AnteInBb => Ante / BBAmount;

      /// <summary>
      /// Compares against 0.001 rather than zero, so tiny leftover amounts from floating-point
      /// values do not count as an ante.
      /// </summary>
      public bool HasAnte => Ante > 0.001;

      [Initial]
      public double BBAmount { get; set; }

      public double BBAmountInRelevantCurrency
      {
         // Multiplies by a fixed factor for IndianRupee and Yuan and returns BBAmount unchanged
         // for every other currency; e.g. a rupee BBAmount of 66 yields 1.0.
         get
         {
            if (Currency == Currencies.IndianRupee)
               return BBAmount * 0.015151515151515152;

            if (Currency == Currencies.Yuan)
               return BBAmount * 0.15082956259426847;

            return BBAmount;
         }
      }

      [Initial]
      public double Straddle { get; set; }

      /// <summary>
      /// Uses the same 0.001 threshold as HasAnte.
      /// </summary>
      public bool HasStraddle => Straddle > 0.001;

      /// <summary>
      /// Preflop sizing is based on the straddle when one is posted, otherwise on the big blind.
      /// </summary>
      public double PreflopBigBet => HasStraddle ? Straddle : BBAmount;

      /// <summary>
      /// These three checks all return false when no player is on the straddle.
      /// </summary>
      [Initial]
      public bool IsHeroOnStraddle => PlayerOnStraddle != null && PlayerOnStraddle.IsHero;

      [Initial]
      public bool IsFishOnStraddle => PlayerOnStraddle != null && !PlayerOnStraddle.IsReg;

      [Initial]
      public bool IsRegOnStraddle => PlayerOnStraddle != null && PlayerOnStraddle.IsReg;

      [Initial]
      public double? BigBetAmount { get; set; }

      [Initial]
      public double? SmallBetAmount { get; set; }

      [Dynamic]
      public string Board { get; set; }

      [Initial]
      public int ButtonSeatNmb { get; set; }

      [Initial]
      public double CapAmount { get; set; }

      [Initial]
      public double Chipsum { get; set; }

      [Initial]
      public DateTime DatePlayed { get; set; }

      [Final]
      public double FinalPotSizeInBB { get; set; }

      [Final]
      public double FinalPotSize { get; set; }

      [Converter(typeof(DictionaryLogConverter<string, bool>))]
      [Initial]
      public Dictionary<string, bool> DicNickname_IsReg;

      [Initial]
      public long GameNumber { get; set; }

      /// <summary>
      /// Reading this throws if GameTypeOption has not been set.
      /// </summary>
      [Initial]
      public GameType GameType => GameTypeOption.GameType;

      /// <summary>
      /// Any game not flagged as Omaha counts as Texas Hold'em here.
      /// </summary>
      public bool IsTexasHoldem => !IsOmaha;

      [Initial]
      public GameTypeOption GameTypeOption { get; set; }

      [LogIgnore]
      public StringBuilder HH { get; set; }

      /// <summary>
      /// Gives null when no hand-history builder is attached.
      /// </summary>
      [LogIgnore]
      public string HHString => HH?.ToString();

      [Initial]
      public bool HasHero { get; set; }

      [Initial]
      public bool HasKnownCards { get; set; }

      [Dynamic]
      [Converter(typeof(ListLogConverter))]
      public List<PlayerInHand> FoldedPlayers;

      [Dynamic]
      public bool HasShowDown { get; set; }

      [Initial]
      public PlayerInHand HeroPlayer { get; set; }

      [Initial]
      public Positions HeroPosition { get; set; }

      [Initial]
      public string Heroname { get; set; }

      [Final]
      public Positions HerosPositionInNextHand { get; set; }

      [Initial]
      public int IdInDatabase { get; set; }

      [Initial]
      public bool IsCap { get; set; }

      [Initial]
      public bool IsDynamic { get; set; }

      [Initial]
      public bool IsLive { get; set; }

      [Initial]
      public bool IsPartial { get; set; }

      [Initial]
      public bool IsLimit { get; set; }

      [Initial]
      public bool IsPotLimit { get; set; }

      [Initial]
      public bool IsOmaha { get; set; }

      [Initial]
      public bool IsTourney { get; set; }

      [Initial]
      public bool IsZoom { get; set; }

      [Initial]
      public bool IsLiveUnverified;

      [Dynamic]
      public ActionInHand LastAction { get; set; }

      private readonly static ParseHelper parseHelper = new ParseHelper();

      private readonly static IRegHelper regHelper;
   }
}
