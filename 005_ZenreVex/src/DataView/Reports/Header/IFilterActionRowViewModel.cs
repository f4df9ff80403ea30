using System.Collections.Generic;

namespace ZenreVex.DataView.Reports.Header
{
    /// <summary>
    /// A row of actions shown as one line of a filter chip, action after action.
    /// </summary>
    public interface IFilterActionRowViewModel
    {
        List<string> Actions { get; }
    }
}
