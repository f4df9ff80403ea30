using System.Collections.Generic;
using System.Linq;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public static class ParseHhHelper
    {
        /// <summary>
        /// Reads an action word at the reader ("folds", "checks", "calls", "bets", "raises") and
        /// moves past it. Any other word gives null and leaves the reader where it was.
        /// </summary>
        public static ActionTypes? ReadActionTypeByChars(StringReader reader)
        {
            if (!reader.HasCurrent)
                return null;

            ActionTypes? type = null;
            string word = null;
            switch (reader.Current)
            {
                case 'f':
                    type = ActionTypes.Fold;
                    word = "folds";
                    break;
                case 'b':
                    type = ActionTypes.Bet;
                    word = "bets";
                    break;
                case 'r':
                    type = ActionTypes.Raise;
                    word = "raises";
                    break;
                case 'c':
                    if (reader.HasNext && reader.NextChar == 'h')
                    {
                        type = ActionTypes.Check;
                        word = "checks";
                    }
                    else
                    {
                        type = ActionTypes.Call;
                        word = "calls";
                    }
                    break;
            }

            if (word == null || !reader.Next(word))
                return null;

            reader.Skip(word.Length);
            return type;
        }

        /// <summary>
        /// Preflop base counts of every player who acted, from the preflop actions in order. Every
        /// actor had the chance to put money in; a player could limp when nobody had raised
        /// before his first action, unless that action is a check (the big blind's option). The
        /// small blind's nickname is given because completing the small blind is a limp too.
        /// </summary>
        public static List<PlayerLightParseData> GetPlayerLightParseData(this List<ActionParsedData> actions, string smallBlindNickname)
        {
            var result = new List<PlayerLightParseData>();
            bool raised = false;

            foreach (ActionParsedData action in actions)
            {
                PlayerLightParseData data = result.FirstOrDefault(x => x.Nickname == action.Nickname);
                bool isFirstAction = data == null;
                if (isFirstAction)
                {
                    data = new PlayerLightParseData { Nickname = action.Nickname, VpipOpp = true };
                    data.LimpOpp = !raised && action.Type != ActionTypes.Check;
                    result.Add(data);
                }

                // An all-in with no written type puts money in as a call or a raise.
                bool putMoneyIn = action.Type == ActionTypes.Call || action.Type == ActionTypes.Raise || action.Type == ActionTypes.Bet
                                  || (action.Type == null && action.IsAllin == true);
                if (putMoneyIn)
                    data.DidVpip = true;

                bool isRaise = action.Type == ActionTypes.Raise || action.Type == ActionTypes.Bet;
                if (isRaise)
                    data.DidPfr = true;

                if (isFirstAction && !raised && action.Type == ActionTypes.Call
                    && (data.LimpOpp || action.Nickname == smallBlindNickname))
                    data.DidLimp = true;

                if (isRaise || (action.Type == null && action.IsAllin == true))
                    raised = true;
            }

            return result;
        }
    }
}
