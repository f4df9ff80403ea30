namespace ZenreVex.DataView
{
    /// <summary>
    /// One entry of the details shown for the point under the mouse.
    /// </summary>
    public class GraphPointDetailViewModel
    {
        public string Brush { get; set; }

        public string GraphName { get; set; }

        public string Value { get; set; }
    }
}
