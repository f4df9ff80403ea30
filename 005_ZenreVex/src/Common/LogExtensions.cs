/*
 * Extensions on the SmartInspect Session that turn collections and objects into structured log
 * entries. LogObject reflects over the public properties and fields of T and sends them as one
 * key-value context entry. LogObjectByAttrtibutes picks members by their attributes and then calls
 * LogObject. LogMultiEntityDictionary renders filter ids as names before logging a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Common
{
    public static class LogExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogMultiEntityDictionary<T>(this Session logSession, string title, Dictionary<T, List<int>> dic, Level level)
        {
            // Each id list becomes one string: every id is resolved to a Filter through
            // MultyEntityExtensions.GetEntity, and its Name plus a newline is appended. The logged
            // dictionary keeps the original keys, each with one multi-line name string.
            logSession.LogDictionary(level, title, dic.ToDictionary(kv=>kv.Key, kv=> kv.Value.AggregateToStr(x => MultyEntityExtensions.GetEntity<Filter>(x).Name + "\n")));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogHandInitialDisplayData(this Session logSession, Hand hand, Level level = Level.Verbose)
        {
        }

        /// <summary>
        /// A member is logged when it carries an attribute whose exact runtime type is listed in
        /// attributesToLog; a derived attribute type matches only if it is listed itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogObjectByAttrtibutes<T>(this Session ses, string title, T obj, params Type[] attributesToLog)
        {
            LogObject(ses, title, obj, x => x.GetCustomAttributes().Any(y => attributesToLog.Contains(y.GetType()) && !attributesToLog.Contains(typeof(ExcludeFromLogAttribute))),
                x => x.GetCustomAttributes().Any(y => attributesToLog.Contains(y.GetType()) && !attributesToLog.Contains(typeof(ExcludeFromLogAttribute))));
        }

        /// <summary>
        /// Members come from typeof(T), not from the runtime type of obj, so only the public
        /// members of the declared type are listed. A null predicate logs every member of that
        /// kind.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogObject<T>(this Session ses, string title, T obj, Func<PropertyInfo, bool> toLogProperty, Func<FieldInfo, bool> toLogField )
        {
			ValueListViewerContext listViewerContext = new ValueListViewerContext();

            foreach (PropertyInfo propInfo in typeof(T).GetProperties())
            {
                if (toLogProperty == null || toLogProperty(propInfo))
                    listViewerContext.AppendKeyValue(propInfo.Name, propInfo.GetValue(obj));
            }

            // Fields are appended after the properties, so the viewer lists all properties first.
            foreach (FieldInfo propInfo in typeof(T).GetFields())
            {
                if (toLogField == null || toLogField(propInfo))
                    listViewerContext.AppendKeyValue(propInfo.Name, propInfo.GetValue(obj));
            }

            // All selected members are sent together as a single Object entry under title.
            ses.LogCustomContext(title, LogEntryType.Object, listViewerContext);
        }
    }
}
