/*
 * Reads one player's action from a shared StringReader. The constructor ties the player to the
 * reader and seeds an ActionParsedData with the player's nickname. ReadActionType then consumes
 * the next word to set the action type and returns the same instance, so further reads can chain.
 */
using System.Runtime.CompilerServices;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class ActionStrokeReader
    {
        public readonly PlayerParsedData Player;

        public ActionParsedData Action;

        private readonly StringReader _reader;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionStrokeReader(PlayerParsedData player, StringReader reader)
        {
            Player = player;
            _reader = reader;
            // Action starts with only Nickname set, and Type stays at its default until
            // ReadActionType matches a word.
            Action = new ActionParsedData { Nickname = player.Nickname };
        }

        public StringReader Reader
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _reader; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionStrokeReader ReadActionType()
        {
            // The switch compares exactly, so case matters: "Raises" or any unlisted word leaves
            // Action.Type unchanged, although the word has still been read from the reader.
            string word = _reader.ReadWord();

            switch (word)
            {
                case "raise":
                case "raises":
                    Action.Type = ActionTypes.Raise;
                    break;
                case "call":
                case "calls":
                    Action.Type = ActionTypes.Call;
                    break;
                case "fold":
                case "folds":
                    Action.Type = ActionTypes.Fold;
                    break;
                case "bet":
                case "bets":
                    Action.Type = ActionTypes.Bet;
                    break;
                case "check":
                case "checks":
                    Action.Type = ActionTypes.Check;
                    break;
            }

            return this;
        }
    }
}
