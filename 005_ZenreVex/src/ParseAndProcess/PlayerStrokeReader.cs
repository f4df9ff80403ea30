using System.Runtime.CompilerServices;
using ZenreVex.ParseAndProcess.Parsers;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// A hand history line that begins with a known player, with the reader placed just after the
    /// nickname.
    /// </summary>
    public class PlayerStrokeReader
    {
        public readonly PlayerParsedData Player;

        private readonly StringReader _reader;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerStrokeReader(PlayerParsedData player, StringReader reader)
        {
            Player = player;
            _reader = reader;
        }

        public StringReader Reader
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _reader; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerStrokeReader Skip(int count)
        {
            _reader.Skip(count);
            return this;
        }

        /// <summary>
        /// Reads the finishing place from the next number on the line; a player with a place has
        /// left the tournament.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerStrokeReader ReadTournamentPlace()
        {
            Player.TournamentInfo.Place = _reader.ReadInt();
            Player.TournamentInfo.LeftTournament = true;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerStrokeReader ReadPrize()
        {
            Player.TournamentInfo.Prize = _reader.ReadDouble();
            return this;
        }

        /// <summary>
        /// Bounties are added up, since one player can win several in a hand.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerStrokeReader ReadBounty()
        {
            Player.TournamentInfo.Bounty = (Player.TournamentInfo.Bounty ?? 0) + _reader.ReadDouble();
            return this;
        }

        /// <summary>
        /// Adds the amount after the given text to the pot won and leaves the reader after that
        /// amount (WPN then reads "Wins:"/"Loses:" with SkipAfter(':')); a line without the text
        /// changes nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerStrokeReader ReadPotWonAtSdAfter(string s)
        {
            if (_reader.ContainsNext(s))
                Player.PotWonAtSd = (Player.PotWonAtSd ?? 0) + _reader.SkipAfter(s).ReadDouble();
            return this;
        }
    }
}
