using System.Windows.Input;

namespace ZenreVex.Common
{
    /// <summary>
    /// Handles the keys pressed while its element has keyboard focus; returns true when the key
    /// was used.
    /// </summary>
    public interface IKeyboardScope
    {
        bool OnKeyPressed(KeyEventArgs e);
    }
}
