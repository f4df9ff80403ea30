/*
 * Narrows the generic player-data aggregator to display data keyed by player alone: subscribe and
 * publish both pass 0 and null for the other key parts, so they match.
 */
namespace ZenreVex.DataView
{
    using System;

    using ZenreVex.DataModel;
    using ZenreVex.Poker;

    public class DisplayDataChangedEventAggregator : PlayerDataEventAggregator<PlayerDynamicDisplayData>
    {
        public void Subscribe(NicknameRoom player, Action<PlayerDynamicDisplayData> action)
        {
            Subscribe(0, player, null, action);
        }

        public void Publish(PlayerDynamicDisplayData playerDynamicDisplayData)
        {
            OnDataChanged(playerDynamicDisplayData.Player, 0, null, playerDynamicDisplayData);
        }
    }
}
