namespace ZenreVex.Replayer.Chips
{
    /// <summary>
    /// One chip denomination of a replayer profile: its value and the colours it is drawn with.
    /// </summary>
    public class ReplayerChip
    {
        public ReplayerChip(double value, string color, string edgeColor)
        {
            Value = value;
            Color = color;
            EdgeColor = edgeColor;
        }

        public double Value { get; }

        /// <summary>
        /// Colour of the chip face, e.g. "#FF2E7D32".
        /// </summary>
        public string Color { get; }

        /// <summary>
        /// Colour of the stripes on the chip's edge.
        /// </summary>
        public string EdgeColor { get; }

        public override string ToString()
        {
            return Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
