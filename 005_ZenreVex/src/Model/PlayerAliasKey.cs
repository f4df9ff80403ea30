using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;
using System.Runtime.CompilerServices;

namespace ZenreVex.Model
{
    /// <summary>
    /// Структура - либо никнейм и рум, либо id игрока-псевдонима из базы данных.
    /// </summary>
    public struct PlayerAliasKey
    {
        public NicknameRoom SinglePlayer { [MethodImpl( MethodImplOptions.NoInlining )] get; [MethodImpl( MethodImplOptions.NoInlining )] set; }

        /// <summary>
        /// 0 -- нет псевдонима
        /// </summary>
        public int AliasId { [MethodImpl( MethodImplOptions.NoInlining )] get; [MethodImpl( MethodImplOptions.NoInlining )] set; }

        /// <summary>
        /// Any non-zero id counts as an alias, including negative ones. A default key is a single
        /// player with a default SinglePlayer.
        /// </summary>
        public bool IsAlias { [MethodImpl(MethodImplOptions.NoInlining)] get => AliasId != 0; }
        
        /// <summary>
        /// Заголовок, заголовок получается из базы данных в случае псевдонима, который всегда возможен
        /// Или ник в случае одиночного игрока.
        /// </summary>
        public string TitleUncachedOrThrow { [MethodImpl(MethodImplOptions.NoInlining)] get => TitleUncached ?? throw new InvalidOperationException($"Title can't be null for PlayerAliasKey with aliasId = {AliasId}"); }

        public string TitleUncached
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // For an alias the name is looked up on every read. If the lookup finds nothing
                // the result is null.
                if (AliasId == 0) return SinglePlayer.Nickname;
                var alias = AliasId.GetEntity<PlayerAlias>();
                if (alias == null) return null;
                return alias.Name;
            }
        }

        /// <summary>
        /// Еще один способ узнать, является ли ключ псевдонимом.
        /// Если нет, вернет null.
        /// </summary>
        public PlayerAlias AliasUncached
        {
            // This uses the throwing lookup, so a missing alias throws here, while TitleUncached
            // and PlayersEnumerated give null or nothing.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => IsAlias
                ? AliasId.GetEntityOrThrow<PlayerAlias>()
                : null;
        }

        /// <summary>
        /// Список игроков, принадлежащих данному псевдониму.
        /// Если это не псевдоним, вернет список с одним элементом.
        /// </summary>
        public IEnumerable<NicknameRoom> PlayersEnumerated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // This is an iterator, so the lookup runs only when enumerated and runs again on
                // each enumeration.
                if (IsAlias == false)
                {
                    yield return SinglePlayer;
                    yield break;
                }

                var alias = AliasId.GetEntity<PlayerAlias>();
                // A missing alias yields an empty sequence. Duplicates in the alias list are
                // passed through as they are.
                if (alias == null) yield break;

                foreach (var playerAliasOrNickname in alias.Players)
                    yield return playerAliasOrNickname;
            }
        }

        /// <summary>
        /// Содержит ли псевдоним данный никнейм
        /// При вычислении из псевдонима каждый раз извлекается из базы данных заново.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsPlayerUncached(string nickname)
        {
            // For an alias this goes through AliasUncached, so a missing alias throws instead of
            // returning false. The nickname matches in any room.
            return IsAlias == false
                ? SinglePlayer.Nickname == nickname
                : AliasUncached.Contains(nickname);
        }

        /// <summary>
        /// True for default(PlayerAliasKey): neither an alias nor a player.
        /// </summary>
        public bool IsDefault()
        {
            return AliasId == 0 && Equals(SinglePlayer, default(NicknameRoom));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerAliasKey FromAlias(int aliasId)
        {
            // FromAlias(0) gives a key that is not an alias and has a default SinglePlayer.
            return new PlayerAliasKey() { AliasId = aliasId };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerAliasKey FromSinglePlayer(NicknameRoom player)
        {
            return new PlayerAliasKey() { SinglePlayer = player };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerAliasKey FromSinglePlayer(string nickname, Rooms room)
        {
            return new PlayerAliasKey() { SinglePlayer = new NicknameRoom(){ Nickname = nickname, Room = room }};
        }
    }

    public static class PlayerAliasKeyExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerAliasKey ToPlayerAliasKey(this string nickname, Rooms room)
        {
            return new PlayerAliasKey
            {
                SinglePlayer = nickname.ToNicknameRoom(room)
            };
        }
    }
}
