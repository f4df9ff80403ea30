/*
 * Hand history parser contract: CanParse tests the text and its lines, Parse gives a full result,
 * LightParse gives a lighter one, and Clone returns a parser instance.
 */
using System.Collections.Generic;
using System.Text;

namespace ZenreVex.ParseAndProcess.Interfaces
{
    public interface IHHParser
    {
        bool CanParse(StringBuilder hh, IList<string> strokes);
        HandParseResult Parse(StringBuilder hh, IList<string> strokes);
        HandLightParseResult LightParse(StringBuilder hh, IList<string> strokes);

        IHHParser Clone();
    }
}
