using System.Windows;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell content placed inside its cell by an alignment.
    /// </summary>
    public interface IHasAlignment
    {
        HorizontalAlignment HorizontalAlignment { get; set; }

        VerticalAlignment VerticalAlignment { get; set; }
    }
}
