namespace ZenreVex.Common
{
    public static class Constants
    {
        /// <summary>
        /// Switches the program can be started with (see Common.CommandLine.HasSwitch).
        /// </summary>
        public static class CommandLineParams
        {
            /// <summary>
            /// Run without the database: nothing is read from or written to it.
            /// </summary>
            public const string NoDatabase = "nodatabase";
        }
    }
}
