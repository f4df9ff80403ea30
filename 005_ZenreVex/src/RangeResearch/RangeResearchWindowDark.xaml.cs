using ObteTia;
using System.Windows.Controls.Primitives;

namespace ZenreVex.RangeResearch
{
    public partial class RangeResearchWindowDark : MaterialWindow
    {
        public RangeResearchWindowDark()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Drag handlers are wired from the grid splitter in the XAML.
        /// </summary>
        private void Thumb_OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
        }

        private void Thumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
        }
    }
}
