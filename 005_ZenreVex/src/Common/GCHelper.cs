/*
 * Logs a marker, forces a garbage collection, then logs per-generation collection counts to the
 * main session.
 */
using Gurock.SmartInspect;
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
  public class GCHelper
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void CollectAndLog()
    {
      ((Session) LogSessions.Main).LogMessage("GC.ApproachManual");
      // Called without arguments, this collects all generations and blocks until done.
      System.GC.Collect();
      ((Session) LogSessions.Main).LogMessage(string.Format("GC.CompletedManual: gen1 = {0}, gen2 = {1}, gen3 = {2}", (object) System.GC.CollectionCount(1), (object) System.GC.CollectionCount(2), (object) System.GC.CollectionCount(3)));
    }
  }
}
