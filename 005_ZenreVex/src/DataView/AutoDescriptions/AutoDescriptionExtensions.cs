using System.Windows.Controls;

namespace ZenreVex.DataView.AutoDescriptions
{
    public static class AutoDescriptionExtensions
    {
        /// <summary>
        /// Puts an alternative (OR) row of a filter description under an "OR" header that can be
        /// folded; isExpanded tells whether it starts unfolded.
        /// </summary>
        public static Expander PackIntoAutoDescriptionORContainer(this StackPanel panel, bool isExpanded)
        {
            return new Expander
            {
                Header = ZenreVex.Properties.Common.OrCaps,
                IsExpanded = isExpanded,
                Content = panel
            };
        }
    }
}
