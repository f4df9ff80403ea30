using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Attached flag: an element with it set is collapsed while it is disabled, for example a menu
    /// item whose command cannot run.
    /// </summary>
    public static class CollapseOnDisabled
    {
        public static readonly DependencyProperty EnableProperty = DependencyProperty.RegisterAttached(
            "Enable", typeof(bool), typeof(CollapseOnDisabled), new PropertyMetadata(false, OnEnableChanged));

        public static bool GetEnable(DependencyObject obj) => (bool)obj.GetValue(EnableProperty);

        public static void SetEnable(DependencyObject obj, bool value) => obj.SetValue(EnableProperty, value);

        private static void OnEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is UIElement element))
                return;

            element.IsEnabledChanged -= OnIsEnabledChanged;
            if ((bool)e.NewValue)
            {
                element.IsEnabledChanged += OnIsEnabledChanged;
                Update(element);
            }
        }

        private static void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Update((UIElement)sender);
        }

        private static void Update(UIElement element)
        {
            element.Visibility = element.IsEnabled ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
