namespace ZenreVex.Model
{
    /// <summary>
    /// Maximum length of the board text stored for each street.
    /// </summary>
    public static class BoardLengths
    {
        /// <summary>
        /// max board size: C,D,a,A,d
        /// </summary>
        public const int Flop = 23;

        /// <summary>
        /// max board size: D,c
        /// </summary>
        public const int Turn = 13;

        /// <summary>
        /// max board size: D,c
        /// </summary>
        public const int River = 13;
    }
}
