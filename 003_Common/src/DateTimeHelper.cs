namespace Common
{
    /// <summary>
    /// Date and time format strings.
    /// </summary>
    public static class DateTimeHelper
    {
        /// <summary>
        /// E.g. 2018-01-10 9:05:00, the layout PostgreSQL reads as a timestamp.
        /// </summary>
        public const string Format_yyyy_mm_dd_H_mm_ss = "yyyy-MM-dd H:mm:ss";

        /// <summary>
        /// E.g. 10 January 2018.
        /// </summary>
        public const string Format_dd_mmmm_yyyy = "dd MMMM yyyy";

        /// <summary>
        /// E.g. 10 January 2018 9:05:00.
        /// </summary>
        public const string Format_dd_mmmm_yyyy_H_mm_ss = "dd MMMM yyyy H:mm:ss";
    }
}
