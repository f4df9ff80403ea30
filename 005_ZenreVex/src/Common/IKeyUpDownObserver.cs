namespace ZenreVex.Common
{
    /// <summary>
    /// Told when the arrow keys are pressed in a search box, to move the selection in a list.
    /// </summary>
    public interface IKeyUpDownObserver
    {
        void OnKeyArrowDownDown();

        void OnKeyArrowUpDown();
    }
}
