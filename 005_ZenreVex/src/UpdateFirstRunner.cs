/*
 * Runs an update handler at most once per version. If ConfigUpdates already records the version,
 * Run returns at once; otherwise it logs entry, runs the handler, records the version and logs
 * exit.
 */
using System.Runtime.CompilerServices;
using ZenreVex.Common;

namespace ZenreVex
{
    public class UpdateFirstRunner
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Run(IUpdateStartupHandler updateStartupHandler)
        {
            do
            {
                // This return leaves Run entirely, so nothing is logged for a version that was
                // already run.
                if (ConfigUpdates.I.IsRunned(updateStartupHandler.Version))
                    return;

                LogSessions.Main.EnterMethod($"On {updateStartupHandler.Version} first startup");

                // If the handler throws, OnRunned is not reached and the version stays unrecorded.
                updateStartupHandler.OnUpdatedFirstRun();
                ConfigUpdates.I.OnRunned(updateStartupHandler.Version);
            } while (false);
            LogSessions.Main.LeaveMethod($"On {updateStartupHandler.Version} first startup");
        }
    }
}
