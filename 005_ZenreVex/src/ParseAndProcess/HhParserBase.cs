using System.Collections.Generic;
using System.Text;
using ZenreVex.ParseAndProcess.Interfaces;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Common part of the parsers that read a text hand history line by line (888/Pacific,
    /// PartyPoker, Winamax): the light parse made from the full one, and the lines these formats
    /// write alike.
    /// </summary>
    public abstract class HhParserBase : IHHParser
    {
        public abstract bool CanParse(StringBuilder hh, IList<string> strokes);

        public abstract IHHParser Clone();

        public abstract HandParseResult Parse(StringBuilder hh, IList<string> strokes);

        public HandLightParseResult LightParse(StringBuilder hh, IList<string> strokes)
        {
            return HhParseUtils.ToLight(Parse(hh, strokes));
        }

        /// <summary>
        /// Reads a "Dealt to Hero [cards]" line into the hero and the hero's pocket cards; true
        /// when the line was one.
        /// </summary>
        protected static bool ReadDealtTo(string line, HandParseResult result)
        {
            if (!line.StartsWith("Dealt to "))
                return false;

            PlayerParsedData hero = HhParseUtils.FindPlayerAtStart(line.Substring("Dealt to ".Length), result.PlayersParseData, out string cards);
            if (hero != null)
            {
                hero.IsHero = true;
                result.HeroName = hero.Nickname;
                hero.PocketCards = HhParseUtils.ReadPocketCards(cards, result.IsOmaha == true);
            }
            return true;
        }

        /// <summary>
        /// The action an action text after the nickname starts with ("folds", "checks", "calls",
        /// "bets", "raises"); null for any other text.
        /// </summary>
        protected static ActionTypes? ReadActionType(string text)
        {
            return text.StartsWith("folds") ? ActionTypes.Fold
                : text.StartsWith("checks") ? ActionTypes.Check
                : text.StartsWith("calls") ? ActionTypes.Call
                : text.StartsWith("bets") ? ActionTypes.Bet
                : text.StartsWith("raises") ? ActionTypes.Raise
                : (ActionTypes?)null;
        }
    }
}
