/*
 * Maps between rooms and parser instances in three ways: by room through a switch, from a parser
 * back to its room by type tests, and by content by probing each parser's CanParse in a fixed
 * order. Every lookup builds a new parser, so callers get their own instance. Content probing
 * returns null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using ZenreVex.ParseAndProcess.Interfaces;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class ParserSelector
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IHHParser GetParser(StringBuilder hh, IList<string> strokes, IHHParser firstParserToTest)
        {
            // Lets a caller try a likely parser first; if its CanParse fails, the full probe runs
            // with fresh instances.
            if (firstParserToTest.CanParse(hh, strokes))
                return firstParserToTest;
            return GetParser(hh, strokes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IHHParser GetParser(Rooms room)
        {
            switch (room)
            {
                case Rooms.PokerStars:
                    return new PokerStarsParser();
                case Rooms.Pacific:
                    return new PacificParser();
                case Rooms.PartyPoker:
                    return new PartyPokerParser(false);
                case Rooms.IPoker:
                    return new IPokerParser();
                case Rooms.Winamax:
                    return new WinamaxParser();
                case Rooms.WinningPokerNetwork:
                case Rooms.PokerMaster: // WPN and PokerMaster has the same format
                    return new WPNParser();
            }

            // Any other room value throws instead of returning null.
            throw new InvalidOperationException($"No parser for room {room}");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rooms GetRoom(IHHParser parser) =>
                parser is PokerStarsParser ? Rooms.PokerStars :
                parser is PacificParser ? Rooms.Pacific :
                parser is PartyPokerParser ? Rooms.PartyPoker :
                parser is IPokerParser ? Rooms.IPoker :
                parser is WinamaxParser ? Rooms.Winamax :
                parser is WPNParser ? Rooms.WinningPokerNetwork :
                throw new NotSupportedException();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IHHParser GetParser(StringBuilder hh, IList<string> strokes)
        {
            IHHParser parser;
            // The first parser whose CanParse accepts the text wins, so order matters when more
            // than one would accept it. IPokerParser is checked last here, unlike in the room
            // switch.
            if ((parser = new PokerStarsParser()).CanParse(hh, strokes))
                return parser;

            if ((parser = new PacificParser()).CanParse(hh, strokes))
                return parser;

            if ((parser = new PartyPokerParser(false)).CanParse(hh, strokes))
                return parser;

            if ((parser = new WinamaxParser()).CanParse(hh, strokes))
                return parser;

            if ((parser = new WPNParser()).CanParse(hh, strokes))
                return parser;

            if ((parser = new IPokerParser()).CanParse(hh, strokes))
                return parser;

            return null;
        }
    }
}
