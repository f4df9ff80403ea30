namespace ZenreVex.Model.Builders
{
    /// <summary>
    /// Collects the changes of the stat at one cell of a stats table (Changes), which are then
    /// applied to the filters built for that cell.
    /// </summary>
    public class StatChangesBuilder
    {
        public StatsTable Table { get; }

        public StatsTableCell Cell { get; private set; }

        public StatChanges Changes { get; private set; } = new StatChanges();

        public StatChangesBuilder(StatsTable table)
        {
            Table = table;
        }

        /// <summary>
        /// Starts reading the changes of another cell; the changes read before are dropped.
        /// </summary>
        public StatChangesBuilder MoveTo(StatsTableCell cell)
        {
            Cell = cell;
            Changes = new StatChanges();
            return this;
        }
    }
}
