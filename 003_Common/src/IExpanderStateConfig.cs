namespace Common
{
    /// <summary>
    /// Settings that keep whether an expander is open; ExpanderStateSaver saves them on each change.
    /// </summary>
    public interface IExpanderStateConfig
    {
        bool IsExpanded { get; set; }

        void Save();
    }
}
