// Stand-in for the Gurock SmartInspect logging library: a named log session writing entries through its SmartInspect parent.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;

namespace Gurock.SmartInspect
{
	/// <summary>
	/// Writes entries of the form
	/// "2024-01-31 12:00:00.000 [Warning] Name (thread 7): title", followed by the body, if any,
	/// one tab-indented line per line. An entry is written only when the session is Active, the
	/// parent is Enabled and the entry's level is at least Level. Entries without an explicit
	/// level use Level.Message, except errors (Level.Error) and warnings (Level.Warning).
	/// Counters and watches are kept in memory per session; each change is also written as an entry.
	/// </summary>
	public class Session
	{
		private readonly SmartInspect _parent;
		private readonly Dictionary<string, long> _counters = new Dictionary<string, long>();
		private readonly Dictionary<string, string> _watches = new Dictionary<string, string>();

		public Session(SmartInspect parent, string name)
		{
			_parent = parent;
			Name = name;
			Active = true;
			Level = Level.Debug;
		}

		public string Name { get; set; }

		public bool Active { get; set; }

		/// <summary>
		/// The lowest level written; Level.Debug (everything) by default.
		/// </summary>
		public Level Level { get; set; }

		public bool IsOn()
		{
			return Active && _parent.Enabled;
		}

		public bool IsOn(Level level)
		{
			return IsOn() && level >= Level;
		}

		public void LogMessage(string title)
		{
			Send(Level.Message, title, null);
		}

		public void LogMessage(string title, params object[] args)
		{
			if (IsOn(Level.Message))
				Send(Level.Message, string.Format(title, args), null);
		}

		public void LogWarning(string title)
		{
			Send(Level.Warning, title, null);
		}

		public void LogError(string title)
		{
			Send(Level.Error, title, null);
		}

		public void LogError(Level level, string title)
		{
			Send(level, title, null);
		}

		/// <summary>
		/// For faults of the logging itself, as met by subclasses.
		/// </summary>
		protected void LogInternalError(string title)
		{
			Send(Level.Error, "Internal error: " + title, null);
		}

		/// <summary>
		/// The body is the exception's full text: type, message, stack trace and inner exceptions.
		/// </summary>
		public void LogException(string title, Exception ex)
		{
			if (IsOn(Level.Error))
				Send(Level.Error, title, ex == null ? "(no exception)" : ex.ToString());
		}

		public void LogString(string name, string value)
		{
			LogString(Level.Message, name, value);
		}

		public void LogString(Level level, string name, string value)
		{
			if (IsOn(level))
				Send(level, name + " = " + (value ?? "null"), null);
		}

		public void LogInt(string name, int value)
		{
			if (IsOn(Level.Message))
				Send(Level.Message, name + " = " + value.ToString(CultureInfo.InvariantCulture), null);
		}

		public void LogObject(string title, object instance)
		{
			LogObject(Level.Message, title, instance);
		}

		/// <summary>
		/// Strings and primitive values are written as they are; other objects as one
		/// "member = value" line per public instance property and field.
		/// </summary>
		public void LogObject(Level level, string title, object instance)
		{
			if (!IsOn(level))
				return;

			var body = new StringBuilder();
			if (instance == null)
			{
				body.Append("null");
			}
			else
			{
				Type type = instance.GetType();
				if (type.IsPrimitive || type.IsEnum || instance is string || instance is decimal || instance is DateTime)
				{
					body.Append(Convert.ToString(instance, CultureInfo.InvariantCulture));
				}
				else
				{
					body.Append("Type = ").Append(type.FullName);
					foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
					{
						if (!property.CanRead || property.GetIndexParameters().Length > 0)
							continue;

						string value;
						try
						{
							value = Convert.ToString(property.GetValue(instance, null), CultureInfo.InvariantCulture) ?? "null";
						}
						catch (Exception e)
						{
							value = "<" + (e.InnerException ?? e).GetType().Name + ">";
						}

						body.Append('\n').Append(property.Name).Append(" = ").Append(value);
					}

					foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
					{
						body.Append('\n').Append(field.Name).Append(" = ")
							.Append(Convert.ToString(field.GetValue(instance), CultureInfo.InvariantCulture) ?? "null");
					}
				}
			}

			Send(level, title, body.ToString());
		}

		public void LogDictionary(Level level, string title, IDictionary dictionary)
		{
			if (!IsOn(level))
				return;

			var body = new StringBuilder();
			if (dictionary != null)
			{
				foreach (DictionaryEntry entry in dictionary)
				{
					if (body.Length > 0)
						body.Append('\n');
					body.Append(entry.Key).Append(" = ").Append(entry.Value ?? "null");
				}
			}

			Send(level, title, body.ToString());
		}

		public void LogStackTrace(string title, StackTrace stackTrace)
		{
			if (IsOn(Level.Message))
				Send(Level.Message, title, stackTrace?.ToString());
		}

		/// <summary>
		/// Writes the operating system, runtime, machine, user and process facts.
		/// </summary>
		public void LogSystem()
		{
			if (!IsOn(Level.Message))
				return;

			var body = new StringBuilder();
			body.Append("Operating system = ").Append(Environment.OSVersion)
				.Append("\n64-bit operating system = ").Append(Environment.Is64BitOperatingSystem)
				.Append("\nRuntime version = ").Append(Environment.Version)
				.Append("\n64-bit process = ").Append(Environment.Is64BitProcess)
				.Append("\nMachine name = ").Append(Environment.MachineName)
				.Append("\nUser name = ").Append(Environment.UserName)
				.Append("\nProcessor count = ").Append(Environment.ProcessorCount)
				.Append("\nCurrent directory = ").Append(Environment.CurrentDirectory)
				.Append("\nWorking set (bytes) = ").Append(Environment.WorkingSet);
			Send(Level.Message, "System information", body.ToString());
		}

		public void LogCustomContext(string title, LogEntryType entryType, ViewerContext context)
		{
			LogCustomContext(Level.Message, title, entryType, context);
		}

		/// <summary>
		/// The title is followed by the entry type in brackets and the context's text as body.
		/// </summary>
		public void LogCustomContext(Level level, string title, LogEntryType entryType, ViewerContext context)
		{
			if (IsOn(level))
				Send(level, title + " [" + entryType + "]", context?.Data.ToString());
		}

		public void EnterMethod(string methodName)
		{
			Send(Level.Message, "Enter method: " + methodName, null);
		}

		public void LeaveMethod(string methodName)
		{
			Send(Level.Message, "Leave method: " + methodName, null);
		}

		public void EnterThread(string threadName)
		{
			Send(Level.Message, "Enter thread: " + threadName, null);
		}

		public void LeaveThread(string threadName)
		{
			Send(Level.Message, "Leave thread: " + threadName, null);
		}

		public void WatchInt(string name, int value)
		{
			WatchInt(Level.Message, name, value);
		}

		public void WatchInt(Level level, string name, int value)
		{
			Watch(level, name, value.ToString(CultureInfo.InvariantCulture));
		}

		public void WatchDouble(string name, double value)
		{
			Watch(Level.Message, name, value.ToString(CultureInfo.InvariantCulture));
		}

		public void WatchString(string name, string value)
		{
			Watch(Level.Message, name, value ?? "null");
		}

		/// <summary>
		/// Adds one to the named counter (starting from 0) and writes its new value. The count
		/// goes on while the session is off.
		/// </summary>
		public void IncCounter(string name)
		{
			long value;
			lock (_counters)
			{
				_counters.TryGetValue(name, out value);
				_counters[name] = ++value;
			}

			Send(Level.Message, "Counter " + name + " = " + value.ToString(CultureInfo.InvariantCulture), null);
		}

		/// <summary>
		/// Forgets this session's counters and watches and marks the point in the log.
		/// </summary>
		public void ClearAll()
		{
			lock (_counters)
				_counters.Clear();
			lock (_watches)
				_watches.Clear();

			Send(Level.Message, "Clear all: counters and watches reset", null);
		}

		private void Watch(Level level, string name, string value)
		{
			lock (_watches)
				_watches[name] = value;

			Send(level, "Watch " + name + " = " + value, null);
		}

		private void Send(Level level, string title, string body)
		{
			if (!IsOn(level))
				return;

			var entry = new StringBuilder();
			entry.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture))
				.Append(" [").Append(level).Append("] ")
				.Append(Name)
				.Append(" (thread ").Append(Thread.CurrentThread.ManagedThreadId).Append("): ")
				.Append(title)
				.Append(Environment.NewLine);

			body = body?.TrimEnd('\r', '\n');
			if (!string.IsNullOrEmpty(body))
			{
				foreach (string line in body.Split('\n'))
					entry.Append('\t').Append(line.TrimEnd('\r')).Append(Environment.NewLine);
			}

			_parent.Write(entry.ToString());
		}
	}
}
