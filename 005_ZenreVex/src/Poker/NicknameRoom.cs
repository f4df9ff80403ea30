/*
 * Identifies a player by nickname and room as a small protobuf-serialisable value, and lets that
 * single player act as a players provider or be wrapped as an alias key.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ProtoBuf;

namespace ZenreVex.Poker
{
    [ProtoContract]
    public struct NicknameRoom : IPlayersProvider
    {
        /// <summary>
        /// Protobuf field numbers 1 and 2 identify these members in serialised data, so changing
        /// them breaks reading data stored earlier.
        /// </summary>
        [ProtoMember(1)]
        public string Nickname { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set; }
        [ProtoMember(2)]
        public Rooms Room { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return Nickname + @" (" + Room.ToAbbreviation() + @")";
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IEnumerable<NicknameRoom> GetPlayers()
        {
            // A lone player is its own provider: the sequence yields just this one value.
            yield return this;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PlayerAliasKey ToPlayerAliasKey()
        {
            // Wraps this value as the key's SinglePlayer.
            return new PlayerAliasKey { SinglePlayer = this };
        }
    }
}
