// Stand-in for the Gurock SmartInspect logging library: the logging hub that owns the output file; sessions write through it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Gurock.SmartInspect
{
	/// <summary>
	/// Writes log entries as text lines to the file named by the file(filename="...") part of
	/// Connections, while Enabled. Other connection parts (pipe(), ...) and the other options of
	/// file() are accepted and ignored. Appends are serialized, so sessions on any thread may
	/// share one instance.
	/// </summary>
	public class SmartInspect
	{
		private readonly object _lock = new object();
		private string _connections;
		private string _fileName;
		private bool _enabled;
		private StreamWriter _writer;

		internal SmartInspect(string appName)
		{
			AppName = appName;
		}

		/// <summary>
		/// Written in the line that opens each logging run in the file.
		/// </summary>
		public string AppName { get; set; }

		/// <summary>
		/// For example: pipe(), file(filename="C:\logs\app.sil", maxsize="1000MB", rotate=weekly).
		/// A new value closes the current file; the next entry opens the newly named one.
		/// </summary>
		public string Connections
		{
			get { return _connections; }
			set
			{
				lock (_lock)
				{
					_connections = value;
					_fileName = FindFileName(value);
					CloseWriter();
				}
			}
		}

		/// <summary>
		/// Nothing is written while false. Switching off closes the file.
		/// </summary>
		public bool Enabled
		{
			get { return _enabled; }
			set
			{
				lock (_lock)
				{
					_enabled = value;
					if (!value)
						CloseWriter();
				}
			}
		}

		internal void Write(string text)
		{
			lock (_lock)
			{
				if (!_enabled || _fileName == null)
					return;

				// A log call never throws into the program: an entry that can't be written
				// (missing folder, locked or invalid path) is lost, and the next one tries again.
				try
				{
					if (_writer == null)
					{
						var stream = new FileStream(_fileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
						_writer = new StreamWriter(stream, new UTF8Encoding(false));
						_writer.Write(string.Format(CultureInfo.InvariantCulture, "===== {0} log opened {1:yyyy-MM-dd HH:mm:ss.fff} =====",
							AppName, DateTime.Now) + Environment.NewLine);
					}

					_writer.Write(text);
					_writer.Flush();
				}
				catch (Exception)
				{
					CloseWriter();
				}
			}
		}

		private void CloseWriter()
		{
			if (_writer == null)
				return;

			try
			{
				_writer.Dispose();
			}
			catch (Exception)
			{
			}

			_writer = null;
		}

		/// <summary>
		/// Reads "name(key=value, key="quoted value", ...)" parts one after another and returns the
		/// filename option of the first file part, or null when there is none. Inside quotes ")"
		/// and "," are plain characters and a doubled quote stands for one quote.
		/// </summary>
		private static string FindFileName(string connections)
		{
			if (connections == null)
				return null;

			string s = connections;
			int i = 0;
			while (i < s.Length)
			{
				while (i < s.Length && (char.IsWhiteSpace(s[i]) || s[i] == ','))
					i++;

				int nameStart = i;
				while (i < s.Length && s[i] != '(')
					i++;
				if (i >= s.Length)
					return null;

				string protocol = s.Substring(nameStart, i - nameStart).Trim();
				i++; // past '('

				var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				while (i < s.Length)
				{
					while (i < s.Length && (char.IsWhiteSpace(s[i]) || s[i] == ','))
						i++;
					if (i >= s.Length)
						break;
					if (s[i] == ')')
					{
						i++;
						break;
					}

					int keyStart = i;
					while (i < s.Length && s[i] != '=' && s[i] != ',' && s[i] != ')')
						i++;
					string key = s.Substring(keyStart, i - keyStart).Trim();
					if (i >= s.Length || s[i] != '=')
						continue; // an option without a value

					i++; // past '='
					while (i < s.Length && char.IsWhiteSpace(s[i]))
						i++;

					var value = new StringBuilder();
					if (i < s.Length && s[i] == '"')
					{
						i++;
						while (i < s.Length)
						{
							if (s[i] == '"')
							{
								if (i + 1 < s.Length && s[i + 1] == '"')
								{
									value.Append('"');
									i += 2;
									continue;
								}

								i++;
								break;
							}

							value.Append(s[i++]);
						}
					}
					else
					{
						while (i < s.Length && s[i] != ',' && s[i] != ')')
							value.Append(s[i++]);
					}

					options[key] = value.ToString().Trim();
				}

				if (string.Equals(protocol, "file", StringComparison.OrdinalIgnoreCase)
					&& options.TryGetValue("filename", out string fileName) && fileName.Length > 0)
					return fileName;
			}

			return null;
		}
	}
}
