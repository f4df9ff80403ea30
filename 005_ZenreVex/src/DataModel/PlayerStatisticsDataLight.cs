/*
 * Light player record whose characteristic string is the nickname, whatever object is passed.
 */
using ZenreVex.Poker;

namespace ZenreVex.DataModel;
public class PlayerStatisticsDataLight : IGetCharacterticString
{
    public string Nickname { get; set; } = null!;
    public Rooms Room { get; set; }
    public int Hands { get; set; }

    public string GetCharString(object obj)
    {
        return Nickname;
    }
}
