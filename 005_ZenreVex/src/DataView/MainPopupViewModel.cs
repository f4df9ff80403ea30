using Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Data context of a player's main popup.
    /// </summary>
    public class MainPopupViewModel : ObservableObject
    {
        public MainPopupViewModel(StatisticsViewData data, StatisticsViewContext context)
        {
            Data = data;
            Context = context;
        }

        public StatisticsViewData Data { get; }

        public StatisticsViewContext Context { get; }

        public PlayerAliasKey PlayerAliasKey => Data.PlayerAliasKey;
    }
}
