using System.Collections.Generic;
using ZenreVex.Poker;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;
using System.Linq;
using ZenreVex.ParseAndProcess;
using System.Runtime.CompilerServices;

namespace ZenreVex.Model
{
    /// <summary>
    /// Используется игроком (например, в ставках против игрока)
    /// для определения фокусного игрока в руке.
    /// </summary>
    public class PlayerAliasKeyFocusedPlayerProvider : IFocusedPlayerProvider
    {
        private List<NicknameRoom> PlayersExtracted;

        public PlayerAliasKeyFocusedPlayerProvider(PlayerAliasKey playerAliasKey)
        {
            PlayerAliasKey = playerAliasKey;
            PlayersExtracted = playerAliasKey.PlayersEnumerated.ToList();
        }

        /// <summary>
        /// Получить игрока, который будет фокусным в данной руке, если выбранный помощник-игрок будет активен здесь.
        /// Если выбранный псевдоним равен null или данного псевдонима здесь нет, будет возвращено null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NicknameRoom GetFocusedPlayer(Hand hand)
        {
            // Returns the first tracked player, in list order, who is in the hand's room and whose
            // nickname exactly matches a player in the hand. If none match, it returns null.
            return PlayersExtracted.FirstOrDefault(x =>
            {
                if (x.Room != hand.Room) return false;
                return hand.Players.Any(y => y.Nickname == x.Nickname);
            });
        }

        public PlayerAliasKey PlayerAliasKey { [MethodImpl( MethodImplOptions.NoInlining )] get; [MethodImpl( MethodImplOptions.NoInlining )] private set; }
    }
}
