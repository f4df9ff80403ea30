/*
 * Puts hh parsing behind static entry points. With a known room, the room's parser from
 * ParserSelector does the work; otherwise the format is detected, and the parser that matched last
 * time is tried first. The OrCatch variants route through these, log any exception through
 * LogSessions.Main.LogExceptionUnique and return null instead of throwing. String overloads just
 * wrap the text in a StringBuilder, and strokes come from hh.GetStrokes() only when the caller
 * passes none.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess.Interfaces;
using ZenreVex.Poker;


namespace ZenreVex.ParseAndProcess
{
    public class ParseLightHelper
    {
        /// <summary>
        /// Shared by every caller. It is set whenever detection finds a parser and is tested first
        /// on the next call without a room.
        /// </summary>
        public static IHHParser LastParser;

        /// <summary>
        /// Exceptions from the room's parser propagate unchanged here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLightParseResult ParseLight(StringBuilder hh, Rooms room, List<string> strokes = null) => 
            ParserSelector.GetParser(room).LightParse(hh, strokes ?? hh.GetStrokes());

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLightParseResult ParseLightOrCatch(string hh, Rooms room, List<string> strokes = null) => 
            ParseLightOrCatch(new StringBuilder(hh), room, strokes);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLightParseResult ParseLightOrCatch(StringBuilder hh, Rooms room, List<string> strokes = null)
        {
            try
            {
                HandLightParseResult result = ParserSelector.GetParser(room).LightParse(hh, strokes ?? hh.GetStrokes());
                return result;
            }
            catch (Exception ex)
            {
                LogSessions.Main.LogExceptionUnique($"in ParseLightOrCatch by room = {room}", ex);
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLightParseResult ParseLightOrCatch(string hh, List<string> strokes = null, Rooms? room = null) => 
            ParseLightOrCatch(new StringBuilder(hh), strokes, room);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLightParseResult ParseLightOrCatch(StringBuilder hh, List<string> strokes = null, Rooms? room = null)
        {
            HandLightParseResult result;
            try
            {
                // Any HandParsingException from the nullable-room ParseLight, including the
                // no-parser case, ends up logged and turned into null.
                result = ParseLight(hh, strokes, room);
            }
            catch (Exception ex)
            {
                LogSessions.Main.LogExceptionUnique("in ParseLightOrCatch", ex);
                return null;
            }
            return result;
        }

        // ParseLight where @param "room" can be null
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLightParseResult ParseLight(StringBuilder hh, List<string> strokes = null, Rooms? room = null)
        {
            try
            {
                if (room != null)
                    return ParserSelector.GetParser(room.Value).LightParse(hh,
                        strokes ?? hh.GetStrokes());

                if (strokes == null) strokes = hh.GetStrokes();

                // LightParse runs on a Clone, so the instance kept in LastParser is not itself
                // used for parsing; the same holds for a freshly found parser below.
                if (LastParser?.CanParse(hh, strokes) == true)
                {
                    return LastParser.Clone().LightParse(hh, strokes);
                }

                var foundParser = ParserSelector.GetParser(hh, strokes);
                if (foundParser != null)
                {
                    LastParser = foundParser;
                    return foundParser.Clone().LightParse(hh, strokes);
                }
            }
            catch (Exception ex)
            {
                throw new HandParsingException("in ParseLight", hh?.ToString(), ex);
            }

            // Reached only when ParserSelector returns null. This throw is outside the try, so it
            // is not wrapped a second time.
            throw new HandParsingException("No appropriate parser for the given hh", hh.ToString());
        }
    }
}
