using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;
using ProtoBuf;
using ZenreVex.Common;
using System.Runtime.CompilerServices;

namespace ZenreVex.Model
{
    /// <summary>
    /// Объект, описывающий игрока(имя никнейма и компания, в которой он играл) или группу игроков.
    /// </summary>
    [ProtoContract]
    public class PlayerAlias : MultiEntity, IPlayersProvider, System.IEquatable<PlayerAlias>
    {
        /// <summary>
        /// Отслеживаемые игроки.
        /// </summary>
        [ProtoMember(1)]
        public List<NicknameRoom> Players;

        /// <summary>
        /// Определяет, выводить ли данного игрока отдельно в заметках и хаде, или считать его обычным, но с примечанием
        /// </summary>
        [ProtoMember(2, IsRequired = true)]
        public bool IntegrateIntoHud;

        /// <inheritdoc />
        [MethodImpl( MethodImplOptions.NoInlining )]
        public bool Equals( PlayerAlias other )
        {
            // Equality uses only Id, so two aliases with the same Id are equal even if their
            // player lists differ; null is never equal.
            return other != null && other.Id == this.Id;
        }

        /// <summary>
        /// Есть ли данный никнейм в отслеживаемых игроках.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(string nickname)
        {
            // Matches the nickname in any room, using ordinal, case-sensitive comparison.
            return Players.Any(x => x.Nickname == nickname);
        }

        /// <summary>
        /// Есть ли данный игрок в отслеживаемых.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(NicknameRoom player)
        {
            return Players.Contains(player);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Counts list entries, duplicates included. One player shows just the name; any other
            // count, zero included, shows it in brackets, e.g. "Name (3)".
            var count = Players.Count();
            if (count == 1) return Name;
            return $"{Name} ({Players.Count})";
        }

        /// <summary>
        /// Попытаться взять рум у псевдонима, если он не смешанный (с разными румами). Если он смешанный - вернёт null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rooms? GetRoom()
        {
            // An empty list gives zero distinct rooms and so returns null, which keeps First from
            // being reached on an empty list.
            var all = Players.Select( x => x.Room ).Distinct().Count();
            return all == 1
                ? (Rooms?) Players.First().Room
                : null;
        }

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<NicknameRoom> GetPlayers()
        {
            return Players.Distinct(); // fix possible deserialization duplicates
        }
    }
}
