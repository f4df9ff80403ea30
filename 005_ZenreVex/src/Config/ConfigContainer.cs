/*
 * A content control that exposes a bindable ResetToDefaultCommand dependency property, null by
 * default, so XAML can bind a command to it; the control itself never invokes the command.
 */
using System.Windows;

namespace ZenreVex.Config
{
public class ConfigContainer : System.Windows.Controls.ContentControl
{
    public static readonly DependencyProperty ResetToDefaultCommandProperty =
                DependencyProperty.Register("ResetToDefaultCommand", typeof(System.Windows.Input.ICommand), typeof(ConfigContainer), new PropertyMetadata(null));
    public System.Windows.Input.ICommand ResetToDefaultCommand
    {
        get { return (System.Windows.Input.ICommand)GetValue(ResetToDefaultCommandProperty); }
        set { SetValue(ResetToDefaultCommandProperty, value); }
    }
}
}
