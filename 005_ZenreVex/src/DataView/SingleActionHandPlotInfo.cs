using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class SingleActionHandPlotInfo : IActionHandPlotInfo
    {
        public string Nickname;
        public ActionTypes Type;
        public double Amount;
        public bool IsAllin;

        public static SingleActionHandPlotInfo FromActionInHand(ActionInHand action)
        {
            return new SingleActionHandPlotInfo
            {
                Nickname = action.Nickname,
                Type = action.Type,
                Amount = action.Amount,
                IsAllin = action.IsAllin
            };
        }
    }
}
