using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Lines of this format name a player after "Player " ("*Player " for a winner in the summary),
    /// so the nickname is looked for after that prefix.
    /// </summary>
    public class WPNStrokesReader : StrokesReader
    {
        private const string PlayerPrefix = "Player ";
        private const string WinnerPrefix = "*Player ";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WPNStrokesReader(IList<string> strokes, HandParseResult handParseResult)
            : base(strokes, handParseResult)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WPNStrokesReader(IList<string> strokes)
            : base(strokes)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override PlayerParsedData ReadPlayer()
        {
            if (PlayersSorted == null)
                return null;

            // The reader is moved past the prefix so that the caller's reader starts at the
            // nickname.
            if (Current.Next(PlayerPrefix))
                Current.Skip(PlayerPrefix.Length);
            else if (Current.Next(WinnerPrefix))
                Current.Skip(WinnerPrefix.Length);
            else
                return null;

            return PlayersSorted.FirstOrDefault(a => Current.Next(a.Nickname));
        }
    }
}
