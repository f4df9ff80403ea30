using System.Windows;

namespace ZenreVex.Model.Interfaces
{
    /// <summary>
    /// Content that is placed inside its cell by a horizontal and a vertical alignment.
    /// </summary>
    public interface IAlignable
    {
        HorizontalAlignment HorizontalAlignment { get; set; }
        VerticalAlignment VerticalAlignment { get; set; }
    }
}
