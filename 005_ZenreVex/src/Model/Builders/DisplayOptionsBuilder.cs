namespace ZenreVex.Model.Builders
{
    /// <summary>
    /// Builds the display options of a cell or stat page item, starting from new options or from
    /// given ones.
    /// </summary>
    public class DisplayOptionsBuilder
    {
        private readonly DisplayOptions options;

        public DisplayOptionsBuilder()
            : this(new DisplayOptions())
        {
        }

        public DisplayOptionsBuilder(DisplayOptions options)
        {
            this.options = options;
        }

        public DisplayOptions Build()
        {
            return options;
        }
    }
}
