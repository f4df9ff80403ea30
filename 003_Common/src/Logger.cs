/*
 * Declares a process-wide SmartInspect session named "Main", built on SiAuto.Si, and a
 * PeriodicalLogger subclass.
 */
using Gurock.SmartInspect;
using System.Runtime.CompilerServices;

namespace Common
{
    public class LocalNetPeriodLogger : PeriodicalLogger
    {
        SmartInspect _smartInspect;
    }

    /// <summary>
    /// 공용 로거
    /// </summary>
    
    public class Logger
    {
        public static SessionAdvanced Main = new SessionAdvanced(SiAuto.Si, "Main");
    }
}
