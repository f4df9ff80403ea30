namespace ZenreVex.DataView
{
    public class GameTypeHandPlotInfo
    {
        public bool IsTourney;
        public bool IsZoom;
        public bool IsOmaha;
        public bool IsLimit;
        public bool IsPotLimit;
        public int TableSize;
        public double BBAmount;
    }
}
