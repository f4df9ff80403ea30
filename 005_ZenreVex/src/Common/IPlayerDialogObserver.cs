using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    /// <summary>
    /// Told which player or alias was picked in the player dialog.
    /// </summary>
    public interface IPlayerDialogObserver
    {
        void OnPlayerAliasSelected(PlayerAlias alias);

        void OnPlayerSelected(NicknameRoom player);
    }
}
