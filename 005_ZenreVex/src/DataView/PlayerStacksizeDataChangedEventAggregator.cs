/*
 * Links stack-size updates to subscribers by nickname and room. Subscribe registers under the
 * StacksizeData update type, and OnStacksizeDataChanged publishes a PlayerInHand under that same
 * type and key, so both calls must use the same room.
 */
using System;
using JetBrains.Annotations;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class PlayerStacksizeDataChangedEventAggregator : PlayerDataEventAggregator<PlayerInHand>
    {
        public void Subscribe([NotNull] NicknameRoom player,
            [NotNull] Action<PlayerInHand> action)
        {
            base.Subscribe((int) PlayerDataUpdateType.StacksizeData, player, null, action);
        }

        public void OnStacksizeDataChanged(PlayerInHand playerInHand, Rooms room)
        {
            OnDataChanged(playerInHand.Nickname.ToNicknameRoom(room),
                (int) PlayerDataUpdateType.StacksizeData, null, playerInHand);
        }
    }
}
