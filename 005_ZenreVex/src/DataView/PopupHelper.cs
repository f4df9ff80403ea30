using System.Windows;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Marks popup windows: whether a window is a player's main popup, and whose.
    /// </summary>
    public static class PopupHelper
    {
        public static readonly DependencyProperty IsMainPopupProperty = DependencyProperty.RegisterAttached(
            "IsMainPopup", typeof(bool), typeof(PopupHelper), new PropertyMetadata(false));

        public static readonly DependencyProperty PlayerAliasKeyProperty = DependencyProperty.RegisterAttached(
            "PlayerAliasKey", typeof(PlayerAliasKey), typeof(PopupHelper), new PropertyMetadata(default(PlayerAliasKey)));

        public static bool GetIsMainPopup(DependencyObject obj) => (bool)obj.GetValue(IsMainPopupProperty);

        public static void SetIsMainPopup(DependencyObject obj, bool value) => obj.SetValue(IsMainPopupProperty, value);

        public static PlayerAliasKey GetPlayerAliasKey(DependencyObject obj) => (PlayerAliasKey)obj.GetValue(PlayerAliasKeyProperty);

        public static void SetPlayerAliasKey(DependencyObject obj, PlayerAliasKey value) => obj.SetValue(PlayerAliasKeyProperty, value);
    }
}
