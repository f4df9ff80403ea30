/*
 * Throttles SmartInspect output per group: a call with a group name writes only if at least
 * LogPeriodSec seconds have passed since that group's last write, while a null group always
 * writes. Subclasses must set LogSession and the dictionary before use.
 */
using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// 특정 로그가 주기적으로 발생하지 못하게 방지하는 스마트인스펙트 로거
    /// </summary>
    public abstract class PeriodicalLogger
    {
        protected Gurock.SmartInspect.Session LogSession;

        protected Dictionary<string, DateTime> _dicGroup_LatLogTime;

        public int LogPeriodSec;

        protected bool IsGroupLogExpired(string group)
        {
            if (_dicGroup_LatLogTime.ContainsKey(group))
                return (DateTime.Now - _dicGroup_LatLogTime[group]).TotalSeconds >= LogPeriodSec;
            else
                return true;
        }

        protected void UpdateLogTime(string group)
        {
            if (group == null)
                return;

            _dicGroup_LatLogTime.AddOrSet(group, DateTime.Now);
        }

        public void LogException(string title, Exception ex, string group)
        {
            if (group == null || IsGroupLogExpired(group))
            {
                LogSession.LogException(title, ex);
                // The time is updated only after a write, so suppressed calls do not extend the
                // quiet period.
                UpdateLogTime(group);
            }
        }

        public void LogError(string error, string group)
        {
            if (group == null || IsGroupLogExpired(group))
            {
                LogSession.LogError(error);
                UpdateLogTime(group);
            }
        }

        public void LogMessage(string msg, string group)
        {
            if (group == null || IsGroupLogExpired(group))
            {
                LogSession.LogMessage(msg);
                UpdateLogTime(group);
            }
        }
    }
}
