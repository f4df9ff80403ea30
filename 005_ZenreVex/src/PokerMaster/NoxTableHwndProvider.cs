using Common;
using ZenreVex.ParseAndProcess.Parsers;
using System;
using System.Diagnostics;
using System.Linq;

namespace ZenreVex.PokerMaster
{
    /// <summary>
    /// Finds the main window of the Nox process that shares the instance number of the given
    /// process.
    /// </summary>
    public class NoxTableHwndProvider : TableHwndProvider
    {
        public override bool CanProvide(int processId)
        {
            return Process.GetProcessById(processId).ProcessName.ToLower().StartsWith("nox");
        }

        public override nint LoadItem(int processId)
        {
            int id = processId;

            string commandLine = Process.GetProcessById(id).GetCommandLine()?.ToLower() ?? throw new InvalidOperationException("Can't get command line for process id = " + id);

            if (!commandLine.Contains("nox_"))
            {
                return IntPtr.Zero;
            }

            // The number after "nox_" identifies the instance. Without it no window is returned.
            int? len = new StringReader(commandLine).SkipAfter("nox_").ReadInt();

            if (!len.HasValue)
            {
                return IntPtr.Zero;
            }

            string noxIdString = $"Nox_{len}";

            // The id must end the command line or be followed by a space, so Nox_1 does not match
            // Nox_12. The starting process itself is skipped.
            Process process = Process.GetProcesses().FirstOrDefault(x => x.ProcessName.Contains("Nox") && x.Id != id && (x.GetCommandLine()?.EndsWith(noxIdString) == true || x.GetCommandLine()?.Contains(noxIdString + " ") == true));

            if (process == null)
            {
                return IntPtr.Zero;
            }

            return process.MainWindowHandle;
        }
    }
}
