namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Takes the size chosen in the add-table dialog and creates the table.
    /// </summary>
    public interface IAddTable
    {
        void AddTable(int columns, int rows);
    }
}
