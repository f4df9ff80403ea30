using System;
using System.Collections.Generic;
using System.Linq;
using Gurock.SmartInspect;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// What is known of a player at the current point of the hand being played; the dynamic
    /// display options of stat page items and cells are checked against it
    /// (DisplayOptionsHelper.HitsDynamicOptions). Equal data means nothing changed for the HUD.
    /// </summary>
    public class PlayerDynamicDisplayData : IEquatable<PlayerDynamicDisplayData>
    {
        public NicknameRoom Player;

        public Streets CurrentStreet;

        /// <summary>
        /// Ids of the display filters the player has hit so far in the hand.
        /// </summary>
        public HashSet<int> HitedDisplayFiltersIds = new HashSet<int>();

        public bool IsFolded;
        public bool IsHeroFolded;

        public bool OpenRaisedPreflop;
        public bool Called3betPreflop;
        public bool CalledOpenRaisePreflop;
        public bool Did3betPreflop;

        public bool IsHeadsUpOnFlop;

        /// <summary>
        /// Effective stack at the player's first action, in big blinds / in M; null before it.
        /// </summary>
        public double? EffStackOnFirstActionInBB;
        public double? EffStackOnFirstActionInM;

        /// <summary>
        /// Effective stack among the players who put money in voluntarily, at the player's first
        /// action, in big blinds / in M; null before it.
        /// </summary>
        public double? EffStackOnFirstActionAmongVpipedInBB;
        public double? EffStackOnFirstActionAmongVpipedInM;

        public int PlayersLeftCount;

        /// <summary>
        /// Writes the data into a log context as one group headed by the player.
        /// </summary>
        public void Log(InspectorViewerContext context)
        {
            context.StartGroup(Player.ToString());
            context.AppendKeyValue(nameof(CurrentStreet), CurrentStreet);
            context.AppendKeyValue(nameof(HitedDisplayFiltersIds), string.Join(", ", HitedDisplayFiltersIds.OrderBy(x => x)));
            context.AppendKeyValue(nameof(IsFolded), IsFolded);
            context.AppendKeyValue(nameof(IsHeroFolded), IsHeroFolded);
            context.AppendKeyValue(nameof(OpenRaisedPreflop), OpenRaisedPreflop);
            context.AppendKeyValue(nameof(Called3betPreflop), Called3betPreflop);
            context.AppendKeyValue(nameof(CalledOpenRaisePreflop), CalledOpenRaisePreflop);
            context.AppendKeyValue(nameof(Did3betPreflop), Did3betPreflop);
            context.AppendKeyValue(nameof(IsHeadsUpOnFlop), IsHeadsUpOnFlop);
            context.AppendKeyValue(nameof(EffStackOnFirstActionInBB), EffStackOnFirstActionInBB);
            context.AppendKeyValue(nameof(EffStackOnFirstActionInM), EffStackOnFirstActionInM);
            context.AppendKeyValue(nameof(EffStackOnFirstActionAmongVpipedInBB), EffStackOnFirstActionAmongVpipedInBB);
            context.AppendKeyValue(nameof(EffStackOnFirstActionAmongVpipedInM), EffStackOnFirstActionAmongVpipedInM);
            context.AppendKeyValue(nameof(PlayersLeftCount), PlayersLeftCount);
        }

        public bool Equals(PlayerDynamicDisplayData other)
        {
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;

            return Player.Equals(other.Player)
                   && CurrentStreet == other.CurrentStreet
                   && HitedDisplayFiltersIds.SetEquals(other.HitedDisplayFiltersIds)
                   && IsFolded == other.IsFolded
                   && IsHeroFolded == other.IsHeroFolded
                   && OpenRaisedPreflop == other.OpenRaisedPreflop
                   && Called3betPreflop == other.Called3betPreflop
                   && CalledOpenRaisePreflop == other.CalledOpenRaisePreflop
                   && Did3betPreflop == other.Did3betPreflop
                   && IsHeadsUpOnFlop == other.IsHeadsUpOnFlop
                   && Nullable.Equals(EffStackOnFirstActionInBB, other.EffStackOnFirstActionInBB)
                   && Nullable.Equals(EffStackOnFirstActionInM, other.EffStackOnFirstActionInM)
                   && Nullable.Equals(EffStackOnFirstActionAmongVpipedInBB, other.EffStackOnFirstActionAmongVpipedInBB)
                   && Nullable.Equals(EffStackOnFirstActionAmongVpipedInM, other.EffStackOnFirstActionAmongVpipedInM)
                   && PlayersLeftCount == other.PlayersLeftCount;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PlayerDynamicDisplayData);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hash = Player.GetHashCode();
                hash = hash * 397 ^ (int)CurrentStreet;
                hash = hash * 397 ^ PlayersLeftCount;
                hash = hash * 397 ^ (IsFolded ? 1 : 0);
                return hash;
            }
        }

        public override string ToString()
        {
            return $"{Player} {CurrentStreet}{(IsFolded ? " folded" : "")}";
        }
    }
}
