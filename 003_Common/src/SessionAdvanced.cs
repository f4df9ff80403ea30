/*
 * Extends a SmartInspect session with deduplicating logging. LogExceptionUnique writes an
 * exception once per identity (the group name, or else the messages and stack traces of the
 * exception and its inner exception), numbering it with an id from IdHelper and afterwards only
 * raising a counter for repeats. LogErrorUnqiue does the same for error text, counting under the
 * group name itself. The seen-identity lists are static, so deduplication spans every
 * SessionAdvanced instance, and both methods serialize on one shared lock.
 */
using Gurock.SmartInspect;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Common
{
    // Class with some helper methods

    public class SessionAdvanced : Session
    {
        private class ExceptionStructInfo
        {
            public string exceptionId;

            public int counterValue;
        }

        private static readonly List<string> _logged = new List<string>();

        /// <summary>
        /// Entries are added but never removed in this class, and each lookup is a linear scan.
        /// </summary>
        private static readonly List<ExceptionStructInfo> _dictGroup_Count = new List<ExceptionStructInfo>();

        private static readonly Object _lockExceptionMessagesGroup = new Object();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SessionAdvanced(SmartInspect parent, string name) : base(parent, name) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogExceptionUnique(string title, System.Exception ex, string groupName = null, Level level = Level.Warning)
        {
            lock (_lockExceptionMessagesGroup)
            {
                // ?? binds looser than +, so a non-null groupName replaces the whole concatenated
                // text; when there is no inner exception, the ?. parts become empty strings.
                string exceptionId = groupName ?? ex.Message + "\n" + ex.StackTrace + "\n\n\n" + ex.InnerException?.Message + "\n" + ex.InnerException?.StackTrace;

                if (_dictGroup_Count.Any(x => x.exceptionId == exceptionId))
                    IncCounter("Exception #" + _dictGroup_Count.First(x => x.exceptionId == exceptionId).counterValue);
                else
                {
                    int nSeqCount = IdHelper.GenerateUniqueId();
                    LogException($"#{ nSeqCount}: {title}", ex, level);
                    _dictGroup_Count.Add(new ExceptionStructInfo { counterValue = nSeqCount, exceptionId = exceptionId });
                    IncCounter(nSeqCount.ToString());
                }

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogErrorUnqiue(string errorMsg, string groupName = null, Level level = Level.Warning)
        {
            lock (_lockExceptionMessagesGroup)
            {
                // Without a group name the message text is the key, so identical messages collapse
                // into one log entry.
                groupName = groupName ?? errorMsg;
                // The counter rises on every call, including the first and the suppressed ones.
                this.IncCounter(groupName);
                if (_logged.Contains(groupName))
                    return;

                LogError(level, errorMsg);
                _logged.Add(groupName);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogException(string title, Exception ex, Level level)
        {
            // Does nothing when the level is below the session's threshold.
            if (!IsOn(level))
                return;

            if (ex == null)
            {
                LogInternalError("LogException: e argument is null");
                return;
            }

            DataViewerContext viewerCtx = new DataViewerContext();
            try
            {
                // ex.ToString() includes type, message, stack trace and inner exceptions, so the
                // entry carries the whole chain.
                viewerCtx.LoadFromText(ex.ToString());

                LogCustomContext(level, title, LogEntryType.Error, viewerCtx);
            }
            catch
            {
                // Any failure while building or sending the entry is reported as an internal error
                // carrying only the exception message.
                LogInternalError("LogException: " + ex.Message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LogCustomContextSafe(Level level, string title, LogEntryType entryType, ViewerContext viewerContext)
        {
            // Any exception from LogCustomContext is swallowed and its message reported as an
            // internal error.
            try
            {
                LogCustomContext(level, title, LogEntryType.Error, viewerContext);
            }
            catch (Exception e)
            {
                LogInternalError("LogException: " + e.Message);
            }
        }

    }
}
