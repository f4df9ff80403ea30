using System.Collections.Generic;
using System.Text;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess.Interfaces;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Picks the parser for a hand history and runs a full parse. The format found last is tried
    /// first, so runs of hands from one room skip detection.
    /// </summary>
    public class ParseHelper
    {
        private IHHParser _lastParser;

        public HandParseResult Parse(StringBuilder hh, IList<string> strokes, Rooms? room = null)
        {
            IHHParser parser;
            if (room != null)
            {
                parser = ParserSelector.GetParser(room.Value);
            }
            else
            {
                var lastParser = _lastParser;
                parser = lastParser != null
                    ? ParserSelector.GetParser(hh, strokes, lastParser.Clone())
                    : ParserSelector.GetParser(hh, strokes);

                if (parser == null)
                    throw new HandParsingException("No appropriate parser for the given hh", hh.ToString());

                _lastParser = parser;
            }

            return parser.Parse(hh, strokes);
        }
    }
}
