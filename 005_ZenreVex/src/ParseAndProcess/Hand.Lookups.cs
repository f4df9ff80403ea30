/*
 * Lookup helpers for a parsed hand. They find players by flag, seat, nickname, alias key or
 * position, read per-street data and board cards, and flatten actions across streets. They also
 * work out seat positions, the next button and amount ranges. Street queries go through
 * GetStreetData, which indexes StreetDatas by position, while GetOrCreateStreetData,
 * GetPlayersActionsOnStreet and GetPlayersLastActionOnStreet search by the Street property. Both
 * views agree only while streets are appended in order. The position and button helpers treat the
 * order of Players as table order. Every member is marked NoInlining, so the JIT keeps each one as
 * a separate call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;
using JetBrains.Annotations;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Класс отражающий раздачу
    /// </summary>
    public partial class Hand
    {
        /// <summary>
        /// Returns the first player flagged IsDealer, or null when none is. If several are flagged,
        /// the earliest in Players wins; the blind and straddle getters below follow the same rule.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PlayerInHand GetDealer()
        {
            return Players.FirstOrDefault(p => p.IsDealer);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PlayerInHand GetSmallBlindPlayer()
        {
            return Players.FirstOrDefault(p => p.IsSmallBlind);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PlayerInHand GetBigBlindPlayer()
        {
            return Players.FirstOrDefault(p => p.IsBigBlind);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PlayerInHand GetStraddlePlayer()
        {
            return Players.FirstOrDefault(p => p.IsStraddle);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private ActionInHand GetNoneFoldActionIsntSetting(Dictionary<string, List<ActionInHand>> playersActions,
            string nickname)
        {
            // With no list the result is null. Otherwise it is the player's latest action, or null
            // if the list is empty.
            var playersActs = playersActions.GetValue(nickname);

            if (playersActs == null)
                return null;

            return playersActs.LastOrDefault();
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private double GetAmountAllInPlayerInHandInActionInHand([NotNull] string nickname,
            [NotNull] Dictionary<string, CurrentActionData> tableCrntActDt)
        {
            // The all-in amount is the smaller of the player's stack and the gap between the
            // largest bet among the other players and this player's bet. Example: others' top bet
            // 100, own bet 20, stack 50 gives min(50, 80) = 50. The nickname must be a key, or the
            // indexer throws. At least one other entry must exist, or Max throws on the empty
            // sequence.
            return Math.Min(tableCrntActDt[nickname].Stacksize,
                       tableCrntActDt
                           .Values.Where(x => x.Nickname != nickname)
                           .Max(x => x.BetAmount)
                       - tableCrntActDt[nickname].BetAmount);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private ActionInHand GetNextNoneFoldAction([NotNull] ActionInHand playerAction,
            [NotNull] List<ActionInHand> streetsActions)
        {
            if (playerAction.Type == ActionTypes.Fold)
                return null;

            // If playerAction is not in the list, IndexOf gives -1 and the scan below starts at
            // the first element.
            var nextActIndx = streetsActions.IndexOf(playerAction);

            // The pre-increment starts the scan just after the player's own action and stops when
            // the index reaches Count.
            for (; ++nextActIndx != streetsActions.Count;)
            {
                // Actions by the same player are skipped. A fold counts only when IsNotFirstIn is
                // set; any other action type always counts. Null is returned when nothing
                // qualifies.
                if (streetsActions[nextActIndx].Nickname != playerAction.Nickname &&
                    (streetsActions[nextActIndx].IsNotFirstIn || streetsActions[nextActIndx].Type != ActionTypes.Fold))
                    return streetsActions[nextActIndx];
            }

            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Positions GetPositionStudIfHasnt([NotNull] PlayerInHand player)
        {
            // Heads-up: the button seat is the small blind and the other player is the big blind.
            if (Players.Count == 2)
                return player.SeatNmb == ButtonSeatNmb
                    ? Positions.SB
                    : Positions.BB;

            if (player.SeatNmb == ButtonSeatNmb)
                return Positions.BTN;

            var plrIndx = Players.IndexOf(player);

            var btnIndx = Players.IndexOf(p => p.SeatNmb == ButtonSeatNmb);

            // The value is negative when the player comes after the button in list order; -1 and
            // -2 are the two blind seats checked below.
            var distFromBtnToPlr = btnIndx - plrIndx;

            // The button is last in the list, so the blinds wrap to indexes 0 and 1.
            if (btnIndx == Players.Count - 1)
            {
                if (plrIndx == 0)
                    return Positions.SB;

                if (plrIndx == 1)
                    return Positions.BB;
            }

            // The button is second to last: the last index is the small blind and the blind order
            // wraps to index 0 for the big blind.
            if (btnIndx == Players.Count - 2)
            {
                if (plrIndx == Players.Count - 1)
                    return Positions.SB;

                if (plrIndx == 0)
                    return Positions.BB;
            }

            if (distFromBtnToPlr == -1)
                return Positions.SB;

            if (distFromBtnToPlr == -2)
                return Positions.BB;

            // Other seats: `+` binds tighter than `<<`, so this is 1 << (distance + 2). Example: 6
            // players, button at index 3, player at index 1 gives distance 2 and the value 16,
            // cast to Positions.
            return (Positions) (1 << GetDistanceAgainstClock(btnIndx, plrIndx, Players.Count) + 2);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private PlayerInHand FindNextButton()
        {
            // The dealer's index is the starting point. The loop then steps forward with
            // wraparound through at most Count - 1 other seats.
            var index = Players.IndexOf(p => p.IsDealer);

            var dist = 1;

            while (dist < Players.Count)
            {
                var nextBtnIndx = index + dist;

                if (nextBtnIndx >= Players.Count)
                    nextBtnIndx -= Players.Count;

                // The next button is the first seat after the dealer whose stack at hand end is
                // positive. Example: 4 players, dealer at index 2, checks indexes 3, 0, 1 in that
                // order.
                if (Players[nextBtnIndx].StacksizeOnHandsEnd > 0)
                    return Players[nextBtnIndx];

                dist++;
            }

            // Reached when no other player has chips left at the end of the hand.
            throw new InvalidOperationException("Can't find next button");
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetDistanceAgainstClock(int val1, int val2, int count)
        {
            // Counts the steps from val1 back to val2, wrapping by count. Example: val1 = 1, val2
            // = 4, count = 6 gives 1 + 6 - 4 = 3; val1 = 4, val2 = 1 gives 3 directly.
            if (val1 >= val2)
                return val1 - val2;
            return val1 + count - val2;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Range GetRangeForActionTypeIfNoNext(ActionInHand action)
        {
            // Builds the range of amounts an action could have had, from the action's own stack
            // figures and the blind size.
            switch (action.Type)
            {
                case ActionTypes.Bet:
                    // A bet starts at one big blind and goes up to the effective stack among the
                    // players who put money in.
                    return new Range(BBAmount, action.EffStacksizeAmongVpiped);
                case ActionTypes.Check:
                    return new Range(0d, action.EffStacksizeAmongVpiped);
                case ActionTypes.Raise:
                    // The minimum raise is twice the previous non-fold action's effective amount,
                    // or two big blinds when there is no such action.
                    var minRaiseAmount = action.PreviousNonFoldAction == null
                        ? 2 * BBAmount
                        : 2 * action.PreviousNonFoldAction.AmountEff;
                    // The minimum is capped at the effective stack and passed through
                    // RoundDeviation. Example: previous amount 30 and effective stack 45 give
                    // Range(45, 45).
                    return new Range(
                        Math.Min(minRaiseAmount, action.EffStacksize).RoundDeviation(),
                        action.EffStacksize);
                case ActionTypes.Fold:
                case ActionTypes.Call:
                    // Fold and call share one range, from the amount to call (capped at the stack)
                    // up to the whole stack.
                    return new Range(Math.Min(action.AmountToCall, action.Stacksize), action.Stacksize);
                default:
                    // Any other action type has no range here and is rejected.
                    throw new ArgumentException();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private double GetMinThatMoreThanX(double amount)
        {
            // Limit games step by two big blinds; other games double the amount. Example: BB 2 and
            // amount 10 give 14 in limit and 20 otherwise.
            if (IsLimit)
                return amount + 2 * BBAmount;
            return amount * 2;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Возвращает игрока не раздачи по указанному месту
        /// </summary>
        /// <param name="seatNmb">место игрока</param>
        /// <returns>если игрок для данного места совпадени найдет, то будет
        /// возвращен объект этого игрока, иначе будет возвращено null,</returns>
        public PlayerInHand GetPlayer(int seatNmb)
        {
            // Null when the seat is empty. SingleOrDefault throws if two players share the seat.
            return Players.SingleOrDefault(x => x.SeatNmb == seatNmb);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Проценяет есть ли игрок с таким ником в раздаче.
        /// </summary>
        /// <param name="nickname">ник игрока</param>
        /// <returns>содержит ли раздача игрока с указанным никнеймом</returns>
        public bool ContainsPlayer([NotNull] string nickname)
        {
            return FindPlayer(nickname) != null;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PlayerInHand FindPlayer(string nickname)
        {
            // Null short-circuits before the scan. The SingleOrDefault below throws if two players
            // share a nickname.
            if (nickname == null)
                return null;

            // ReSharper disable once SuspiciousTypeConversion.Global
            return Players.SingleOrDefault(x => x.Nickname == nickname);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PlayerInHand FindPlayer(PlayerAliasKey playerAliasKey)
        {
            // The default key matches no one and yields null.
            if (playerAliasKey.Equals(default(PlayerAliasKey)))
                return null;

            // A plain key resolves by its single player's nickname.
            if (!playerAliasKey.IsAlias)
            {
                var plr = playerAliasKey.SinglePlayer;
                return FindPlayer(plr.Nickname);
            }

            // An alias is loaded by id. Missing aliases yield null.
            var plrAlias = MultyEntityExtensions.GetEntity<PlayerAlias>(playerAliasKey.AliasId);

            if (plrAlias == null)
                return null;

            // The first nickname in the alias's Players order that is seated in this hand wins;
            // the others are not checked.
            foreach (var nicknameRoom in plrAlias.Players)
            {
                var plrInHand = FindPlayer(nicknameRoom.Nickname);

                if (plrInHand == null)
                    continue;

                return plrInHand;
            }

            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Возвращает игрока в раздаче по его позиции.
        /// </summary>
        /// <param name="pos">игровая позиция</param>
        /// <returns></returns>
        public PlayerInHand FindPlayer(Positions pos)
        {
            // SingleOrDefault throws if two players hold the same position, and gives null if none
            // does.
            return Players.SingleOrDefault(x => x.Position == pos);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Вернует список игроков за которым моглы сидеть опоненты по указаным никам.
        /// Причем в этом списке игрок может быть только в том случае есть он учавствовал в этой раздаче. 
        /// </summary>
        /// <param name="nicknames">игроки которых надо определить по никнеймам в текущей раздаче</param>
        public List<PlayerInHand> GetPlayers(IEnumerable<string> nicknames)
        {
            return nicknames.ToList(FindPlayer);
        }

        /// <summary>
        /// SingleOrDefault throws if more than one player is flagged IsUser.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Пользовательский игрок, находящийся в данной раздаче
        /// </summary>
        public PlayerInHand GetUser()
        {
            //будет null если пользователя нет в раздаче
            return Players.SingleOrDefault(p => p.IsUser);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Возвращает данные об указанном выбранном streete
        /// </summary>
        /// <param name="street">улица</param>
        /// <returns>данные об указанной улице</returns>
        public StreetData GetStreetData(Streets street)
        {
            // Preflop maps to index 0 and every other street to its enum value minus 2. The list
            // must therefore hold streets in play order. A street beyond the end of the list gives
            // null.
            var listIndex = street == Streets.Preflop
                ? 0
                : (int) street - 2;

            if (StreetDatas.Count <= listIndex)
                return null;

            return StreetDatas[listIndex];
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// возвращает карты выпавшие на определенной улице
        /// </summary>
        /// <param name="street">улица</param>
        public List<Card> GetCardsOnStreet(Streets street)
        {
            // There are no board cards preflop or on streets after LastStreet.
            if (LastStreet < street || street == Streets.Preflop)
                return null;

            var strData = GetStreetData(street);

            // The flop yields its card list, or an empty list if none was stored. Later streets
            // wrap their single BoardStreetCard in a new list.
            if (street == Streets.Flop)
                return strData.StreetBoardCards ?? new List<Card>();

            return new List<Card> {strData.BoardStreetCard};
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<Card> GetCardsOnBoard(Streets street)
        {
            var result = new List<Card>();

            // Concatenates cards from the flop up to the requested street. A street numerically
            // below Flop skips the loop and gives an empty list. Streets that GetCardsOnStreet
            // reports as null add nothing.
            for (var i = (int) Streets.Flop; i <= (int) street; i++)
                result.AddRange(GetCardsOnStreet((Streets) i) ?? Enumerable.Empty<Card>());

            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Возвращает героя, основываясь на имени, полученном из конфигурации
        /// </summary>
        public PlayerInHand GetHero()
        {
            // Unlike FindPlayer, FirstOrDefault tolerates duplicate nicknames and takes the
            // earliest.
            if (Heroname == null)
                return null;

            return Players.FirstOrDefault(p => p.Nickname == Heroname);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Возвращает первое не блайндовое действие совершенное данным игроком
        /// </summary>
        public ActionInHand GetPlayersFirstAction(string nickname)
        {
            // Looks only at preflop, and returns the earliest entry for the nickname in that
            // street's Actions. Preflop street data must exist, or this dereferences null.
            return GetStreetData(Streets.Preflop).Actions.FirstOrDefault(p => p.Nickname == nickname);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Возвращает последнее действие совершенное данным игроком
        /// </summary>
        public ActionInHand GetPlayersLastAction(string nickname)
        {
            // Searches every street in StreetDatas order, so the result is the player's latest
            // action in the whole hand.
            return GetAllActions().LastOrDefault(p => p.Nickname == nickname);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Возвращает все действия, указанного игрока, на указанной улице.
        /// </summary>
        /// <param name="nickname">ник игрока, чьи действия хотим получить</param>
        /// <param name="street">стадия раздачи, на которой действия делались</param>
        public IEnumerable<ActionInHand> GetPlayersActionsOnStreet(string nickname, Streets street)
        {
            // An absent street gives an empty sequence instead of null. The filter is lazy and
            // reads Actions when enumerated.
            return StreetDatas.FirstOrDefault(x => x.Street == street)?.Actions.Where(x => x.Nickname == nickname)
                   ?? Enumerable.Empty<ActionInHand>();
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Возвращает действие совершенное указанным игроком под указанным индексом
        /// </summary>
        /// <param name="nickname">ник игрока, чье действие хотим получить</param>
        /// <param name="actionIndex">индекс действия</param>
        public ActionInHand GetPlayersAction(string nickname, int actionIndex)
        {
            // The index is zero-based over all of the player's actions across streets. ElementAt
            // throws when it exceeds that count.
            return GetAllActions().Where(x => x.Nickname == nickname).ElementAt(actionIndex);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Возвращает последнее действие совершенное данным игроком
        /// </summary>
        /// <param name="nickname">ник игрока</param>
        /// <param name="street"></param>
        public ActionInHand GetPlayersLastActionOnStreet(string nickname, Streets street)
        {
            // Finds the street by its Street property rather than by position. Null when the
            // street is absent or the player did not act on it.
            var streerActs = StreetDatas.FirstOrDefault(p => p.Street == street);

            if (streerActs != null)
                return streerActs.Actions.LastOrDefault(p => p.Nickname == nickname);
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Возвращает первое ли dh-не на последней улице встреченное действие 
        /// </summary>
        public ActionInHand FindLastAction()
        {
            // Walks streets from last to first and skips null or empty action lists. The result is
            // the final action of the latest street that has one, or null.
            if (StreetDatas != null)
                if (StreetDatas.Count > 0)
                    for (var i = StreetDatas.Count - 1; i >= 0; i--)
                    {
                        var actList = StreetDatas[i].Actions;
                        if (actList != null && actList.Count > 0)
                            return actList[actList.Count - 1];
                    }

            return null;
        }

        /// <summary>
        /// Возвращает первое ли dh-не встреченное действие 
        /// </summary>
        public ActionInHand FirstAction
        {
            // Recomputed on every read from the flattened actions; null when the hand has no
            // actions.
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get => GetAllActions().FirstOrDefault();
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Выдает все действия, сделанные за всю раздачу. Благополучно после этого можно сделать ForEach.
        /// </summary>
        public IEnumerable<ActionInHand> GetAllActions()
        {
            // Deferred: the sequence follows StreetDatas order and shows any later changes to the
            // lists when enumerated.
            return StreetDatas.SelectMany(x => x.Actions);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Возвращает все действия, сделанные на провленной улице
        /// если улица не была проведена, то метод вернет null
        /// </summary>
        /// <param name="street">указанная улица</param>
        public List<ActionInHand> GetActionsOnStreet(Streets street)
        {
            // Uses the positional lookup, so a street that was not reached gives null rather than
            // an empty list.
            var actions = GetStreetData(street);
            return actions?.Actions;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Возвращает ники игроков, учавствущих на указанной улице
        /// </summary>
        /// <param name="street">указанная улица</param>
        public List<string> GetPlayersOnStreet(Streets street)
        {
            // Null when the street is missing; otherwise the nicknames are copied into a new list.
            var strdata = GetStreetData(street);
            if (strdata == null)
                return null;
            return strdata.GetPlayersOnStreet().ToList();
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public double GetLimit()
        {
            // Tournaments measure stakes by buy-in, cash games by the big blind.
            return IsTourney
                ? TournamentInfo.BuyIn
                : BBAmount;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StreetData GetOrCreateStreetData(Streets street)
        {
            // Searches by Street; a new entry is appended at the end. GetStreetData's positional
            // index stays valid only if streets are created in order.
            var streetData = StreetDatas.FirstOrDefault(x => x.Street == street);

            if (streetData == null)
            {
                streetData = new StreetData {Street = street};
                StreetDatas.Add(streetData);
            }

            return streetData;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte GetPlayersLeftBeforeLastAction()
        {
            // Uses the player count stored on the last action, or the full table when there are no
            // actions yet.
            return (byte) (LastAction != null
                ? LastAction.PlayersLeftInHand
                : Players.Count);
        }

        /// <summary>
        /// Example: two antes of 1 and one small blind of 0.5 posted out of turn give an initial
        /// pot of 2.5.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public double GetInitialPot()
        {
            // What lies in the middle before the first action: the antes and dead small blinds
            // (the posted blinds are shown as the seats' bets).
            return Players.Sum(p => p.PostedAnteAmount + (p.PostedSmallBlindOutOfQueue ? SBAmount : 0));
        }

        /// <summary>
        /// Последнее действие юзера - фолд?
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsLastActionHerosFold()
        {
            // True only when a last action exists, its nickname matches the hero chosen by config,
            // and it is a fold.
            return LastAction != null && LastAction.Nickname == HeroPlayerByConfig?.Nickname &&
                   LastAction.Type == ActionTypes.Fold;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// создает и возвращает клон текущей раздачи. </br>
        /// Важно: клон создается парсингом HH связанного с эти объектом, поэтому имена игроков </br>
        /// у них совпадать не будут.  
        /// </summary>
        /// <returns></returns>
        public Hand CloneByParsingHh()
        {
            // Re-parses the stored hand history with a default IRegHelper and the same room
            // format. Nothing from this object's processed state is copied.
            return FromHandHistory(HH, HH.GetStrokes(), default(IRegHelper), HhFormatRoom, false, false);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void RemoveActionsAfter(Streets street, int actionIndex, string nickname)
        {
            // Takes the player's zero-based actionIndex-th action on that street; ElementAt throws
            // if it is out of range. It passes false where RemoveActionUntilIncluding passes true.
            RemoveActionUntil(GetPlayersActionsOnStreet(nickname, street).ElementAt(actionIndex), false);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void RemoveActionUntilIncluding(ActionInHand lastAction)
        {
            RemoveActionUntil(lastAction, true);
        }
    }
}
