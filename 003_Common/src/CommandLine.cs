using System;
using System.Linq;

namespace Common
{
    public static class CommandLine
    {
        /// <summary>
        /// True when the program was started with the switch, written as -name or /name (case is
        /// ignored).
        /// </summary>
        public static bool HasSwitch(string name)
        {
            return Environment.GetCommandLineArgs().Skip(1).Any(x =>
                (x.StartsWith("-") || x.StartsWith("/")) &&
                string.Equals(x.TrimStart('-', '/'), name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
