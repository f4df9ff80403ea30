/*
 * Finds a window of a process whose name contains "ldbox" by scanning the windows of its threads
 * and taking the first one whose title starts with "sub".
 */
using Common;
using ZenreVex.Common;
using System;

namespace ZenreVex.PokerMaster
{
    public class MomoTableHwndProvider : TableHwndProvider
    {
        public override bool CanProvide(int processId) => System.Diagnostics.Process.GetProcessById(processId).ProcessName.ToLower().Contains("ldbox");

        public override IntPtr LoadItem(int processId)
        {
            foreach (IntPtr windowsFromProcessThread in new WindowByProcessHelper().GetWindowsFromProcessThreads(processId))
            {
                if (WinApiHelper.GetWindowTitle(windowsFromProcessThread).StartsWith("sub"))
                    return windowsFromProcessThread;
            }
            // Unlike the Memu provider, a miss throws here instead of returning IntPtr.Zero.
            throw new InvalidOperationException(string.Format("Window for processId = {0} not found.", (object)processId));
        }
    }
}
