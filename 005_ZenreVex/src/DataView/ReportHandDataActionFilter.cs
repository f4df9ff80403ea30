using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;
using ZenreVex.DataModel;
using Common;
using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Фильтр экшнов.
    /// </summary>
    [ProtoContract]
    public class ReportHandDataActionFilter : IEquatable<ReportHandDataActionFilter>
    {
        /// <summary>
        /// Действия предфлопа для фильтра.
        /// </summary>
        [ProtoMember(1)]
        public List<PreflopActionRows> PreflopActionRows = new List<PreflopActionRows>();
        /// <summary>
        /// Действия флопа для фильтра.
        /// </summary>
        [ProtoMember(2)]
        public List<PostflopActionRows> FlopActionRows = new List<PostflopActionRows>();
        /// <summary>
        /// Действия тёрна для фильтра.
        /// </summary>
        [ProtoMember(3)]
        public List<PostflopActionRows> TurnActionRows = new List<PostflopActionRows>();
        /// <summary>
        /// Действия ривера для фильтра.
        /// </summary>
        [ProtoMember(4)]
        public List<PostflopActionRows> RiverActionRows = new List<PostflopActionRows>();
        /// <summary>
        /// Действия оппонентов предфлопа для фильтра.
        /// </summary>
        [ProtoMember(5)]
        public List<PreflopActionFacing> PreflopActionFacing = new List<PreflopActionFacing>();
        /// <summary>
        /// Улица, на которой был All-In для фильтра.
        /// </summary>
        [ProtoMember(6)]
        public Streets? AllInStreet;
        /// <summary>
        /// Последняя улица на которой были действия для фильтра.
        /// </summary>
        [ProtoMember(9)]
        public Streets? LastStreet;
        /// <summary>
        /// Количество человек на флопе для фильтра.
        /// </summary>
        [ProtoMember(10)]
        public PlayersCountOnFlop? PlayersCountOnFlop;
        /// <summary>
        /// Действия предфлопа в фильтре должны совпадать с действиями игрока на улице полностью.
        /// </summary>
        [ProtoMember(11, IsRequired = true)]
        public bool IsLastPlayersActionOnStreetPreflop;
        /// <summary>
        /// Действия флопа в фильтре должны совпадать с действиями игрока на улице полностью.
        /// </summary>
        [ProtoMember(12, IsRequired = true)]
        public bool IsLastPlayersActionOnStreetFlop;
        /// <summary>
        /// Действия тёрна в фильтре должны совпадать с действиями игрока на улице полностью.
        /// </summary>
        [ProtoMember(13, IsRequired = true)]
        public bool IsLastPlayersActionOnStreetTurn;
        /// <summary>
        /// Действия ривера в фильтре должны совпадать с действиями игрока на улице полностью.
        /// </summary>
        [ProtoMember(14, IsRequired = true)]
        public bool IsLastPlayersActionOnStreetRiver;

        /// <summary>
        /// Не важно какие карты.
        /// </summary>
        /// <param name="data">Фильтруемые данные.</param>
        /// <returns></returns>
        public bool Hits(ReportHandData data)
        {
            // Every list must be non-null here, even when empty, because Count is read with no
            // guard. An empty list or an unset nullable puts no constraint on its field. A
            // non-empty list passes if any entry matches.
            if (PreflopActionFacing.Count != 0 && !PreflopActionFacing.Any(x => x == data.PreflopActionFacing))
            {
                return false;
            }

            // With the flag set, a filter row must equal the hand's row exactly. Otherwise
            // ActionRowsHelper.StartsWith decides, with the hand's row passed first.
            if (PreflopActionRows.Count != 0 &&
                !(IsLastPlayersActionOnStreetPreflop
                    ? PreflopActionRows.Any(x => x == data.PreflopActionRow)
                    : PreflopActionRows.Any(x => ActionRowsHelper.StartsWith(data.PreflopActionRow, x))))
            {
                return false;
            }

            // Flop, turn and river follow the preflop rule, each with its own flag.
            if (FlopActionRows.Count != 0 &&
                !(IsLastPlayersActionOnStreetFlop
                    ? FlopActionRows.Any(x => x == data.FlopActionRow)
                    : FlopActionRows.Any(x => ActionRowsHelper.StartsWith(data.FlopActionRow, x))))
            {
                return false;
            }

            if (TurnActionRows.Count != 0 &&
                !(IsLastPlayersActionOnStreetTurn
                    ? TurnActionRows.Any(x => x == data.TurnActionRow)
                    : TurnActionRows.Any(x => ActionRowsHelper.StartsWith(data.TurnActionRow, x))))
            {
                return false;
            }

            if (RiverActionRows.Count != 0 &&
                !(IsLastPlayersActionOnStreetRiver
                    ? RiverActionRows.Any(x => x == data.RiverActionRow)
                    : RiverActionRows.Any(x => ActionRowsHelper.StartsWith(data.RiverActionRow, x))))
            {
                return false;
            }

            if (AllInStreet.HasValue && AllInStreet != data.AllInStreet)
            {
                return false;
            }

            if (LastStreet.HasValue && data.LastStreet != LastStreet.Value)
            {
                return false;
            }

            // The flop player count is checked last. Reaching this point with it unset means every
            // set criterion matched.
            if (!PlayersCountOnFlop.HasValue)
            {
                return true;
            }

            return data.PlayersCountOnFlop == PlayersCountOnFlop.Value;
        }

        /// <summary>
        /// Проверка фильтра, что наши экшны удовлетворяют любым экшнам руки, то есть не заполнено ни одно поле фильтрования.
        /// </summary>
        /// <returns></returns>
        public bool HitsAllHands()
        {
            // This must cover the same fields that Hits checks. The four flags are left out
            // because they only matter when a row list is non-empty. A new criterion must be added
            // here, in Hits and in Equals.
            if (PreflopActionRows.Count != 0)
            {
                return false;
            }
            if (FlopActionRows.Count != 0)
            {
                return false;
            }
            if (TurnActionRows.Count != 0 || RiverActionRows.Count != 0 || PreflopActionFacing.Count != 0 ||
                AllInStreet.HasValue || LastStreet.HasValue)
            {
                return false;
            }
            return !PlayersCountOnFlop.HasValue;
        }

        #region IEquatable<ReportHandDataActionFilter> Members

        /// <summary>
        /// other must be non-null. Row lists match regardless of order. The flags are compared even
        /// when their list is empty, so two filters can differ here and still hit the same hands.
        /// </summary>
        public bool Equals(ReportHandDataActionFilter other)
        {
            if (IsLastPlayersActionOnStreetPreflop == other.IsLastPlayersActionOnStreetPreflop)
            {
                if (IsLastPlayersActionOnStreetFlop == other.IsLastPlayersActionOnStreetFlop)
                {
                    if (IsLastPlayersActionOnStreetTurn == other.IsLastPlayersActionOnStreetTurn)
                    {
                        if (IsLastPlayersActionOnStreetRiver == other.IsLastPlayersActionOnStreetRiver)
                        {
                            if (PreflopActionFacing.ContainstSameElementsRegardlessOrder(other.PreflopActionFacing))
                            {
                                if (PreflopActionRows.ContainstSameElementsRegardlessOrder(other.PreflopActionRows) &&
                                    FlopActionRows.ContainstSameElementsRegardlessOrder(other.FlopActionRows) &&
                                    TurnActionRows.ContainstSameElementsRegardlessOrder(other.TurnActionRows))
                                {
                                    // Static object.Equals boxes the nullables, so two unset
                                    // values count as equal.
                                    if (RiverActionRows.ContainstSameElementsRegardlessOrder(other.RiverActionRows) &&
                                        Equals(AllInStreet, other.AllInStreet))
                                    {
                                        if (Equals(LastStreet, other.LastStreet) && Equals(PlayersCountOnFlop, other.PlayersCountOnFlop))
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        #endregion
    }
}
