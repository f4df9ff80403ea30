/*
 * Builds an action with its player, amount and type from either a live-package action or an
 * ActionInHand, and converts back to an ActionInHand that keeps only the player's nickname.
 * Equality and hashing compare the player, the type and the amount after Rounded(2), so two
 * actions whose amounts differ only in what that rounding drops count as the same.
 */
#region

using System;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using CalsaLiaLive;

#endregion

namespace ZenreVex.Live
{
    /// <summary>
    ///     Action, shown by live software.
    ///     May contain all info, including Amount, <see cref="ActionTypes" /> etc.
    ///     But can be partially empty either. For example - Amount may be NaN, or <see cref="ActionTypes" /> may be not
    ///     specified.
    /// </summary>
    public class ActionLive : IEquatable<ActionLive>
    {
        public PlayerInfo Player;
        public double Amount;
        public ActionTypes Type;

        #region methods

        #region static

        /// <summary>
        ///     Convert <see cref="ActionLive" /> (from live package) to app-known ActionLive (from Core)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ActionLive FromActionLive(CalsaLiaLive.ActionLive actionLive, PlayerInfo player)
        {
            // Reads Value from both the source Amount and Type, so the source action must carry
            // both; the player is supplied by the caller rather than taken from the source.
            return new ActionLive {Player = player, Amount = actionLive.Amount.Value, Type = actionLive.Type.Value.ToActionTypes()};
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ActionLive FromActionInHand(ActionInHand actionInHand, HandStateLive handState)
        {
            // The player is found by nickname in the hand state's player set, so the nickname must
            // belong to a player already in that hand.
            return new ActionLive {Player = handState.PlayersStatesSet.GetPlayerState(actionInHand.Nickname).PlayerInfo, Amount = actionInHand.Amount, Type = actionInHand.Type};
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInHand ToActionInHand()
        {
            // Only the nickname survives this conversion, so going back through FromActionInHand
            // needs a hand state that knows that nickname.
            return new ActionInHand {Nickname = Player.Nickname, Amount = Amount, Type = Type};
        }

        #endregion

        #region object overrides

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(ActionLive other)
        {
            // A null other is never equal; otherwise players must be equal by Equals, amounts must
            // match after Rounded(2), and types must match.
            if (!ReferenceEquals(null, other))
                if (ReferenceEquals(this, other)) return true;
                else if (Equals(Player, other.Player) && Amount.Rounded(2).Equals(other.Amount.Rounded(2))) return Type == other.Type;

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            else if (ReferenceEquals(this, obj))
                return true;
            else if (obj.GetType() != GetType())
                return false;
            else return Equals((ActionLive) obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // Hashes the same rounded amount that Equals compares, so actions that are equal also
            // share a hash code; a null player contributes zero.
            return ((Player != null ? Player.GetHashCode() : 0) * 397 ^ Amount.Rounded(2).GetHashCode()) * 397 ^ (int) Type;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return string.Format("{0} {1} {2}", Player, Type, Amount);
        }

        #endregion

        #endregion
    }
}
