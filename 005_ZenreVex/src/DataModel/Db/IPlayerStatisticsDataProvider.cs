using ZenreVex.Poker;

namespace ZenreVex.DataModel.Db
{
    /// <summary>
    /// Source of a player's statistics data; null when the player has none.
    /// </summary>
    public interface IPlayerStatisticsDataProvider
    {
        PlayerStatisticsData GetPsd(NicknameRoom player);
    }
}
