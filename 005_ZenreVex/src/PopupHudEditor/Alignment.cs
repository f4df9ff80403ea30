using System.Windows;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Both alignments of cell content, as one command parameter.
    /// </summary>
    public class Alignment
    {
        public HorizontalAlignment Horizontal { get; set; }

        public VerticalAlignment Vertical { get; set; }
    }
}
