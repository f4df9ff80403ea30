using System;
using System.Diagnostics;
using System.Text;
using Gurock.SmartInspect;

namespace Common
{
    public static class ExternalExeHelper
    {
        /// <summary>
        /// Runs the program without a window, waits for it to exit and returns what it wrote to
        /// standard output. A non-zero exit code throws InvalidOperationException carrying the
        /// error output, so callers can use "did not throw" as success.
        /// </summary>
        public static string Execute(string fileName, string args)
        {
            var output = new StringBuilder();
            var error = new StringBuilder();

            using (var process = new Process())
            {
                process.StartInfo = new ProcessStartInfo(fileName, args)
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };
                process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
                process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (error) error.AppendLine(e.Data); };

                process.Start();
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();

                // A timed wait does not wait for the output streams to close: a program that leaves
                // a child running (pg_ctl start) keeps them open after it exits itself.
                process.WaitForExit(int.MaxValue);

                if (process.ExitCode != 0)
                {
                    string errorText;
                    lock (error) errorText = error.ToString();
                    throw new InvalidOperationException(string.Format("\"{0} {1}\" exited with code {2}: {3}", fileName, args, process.ExitCode, errorText));
                }

                lock (output) return output.ToString();
            }
        }

        /// <summary>
        /// Starts the program (through the shell, so documents and links open too) and notes the
        /// start in log when one is given.
        /// </summary>
        public static Process StartProcess(string fileName, string args, Session log)
        {
            log?.LogMessage(string.Format("Starting \"{0}\" {1}", fileName, args));
            return Process.Start(new ProcessStartInfo(fileName, args) { UseShellExecute = true });
        }

        /// <summary>
        /// Like StartProcess, but a failure to start is written to log instead of thrown; without
        /// a log it is thrown.
        /// </summary>
        public static void StartProcessOrLog(string fileName, string args, Session log)
        {
            try
            {
                StartProcess(fileName, args, log);
            }
            catch (Exception e)
            {
                if (log == null)
                    throw;

                log.LogException(string.Format("in StartProcessOrLog \"{0}\" {1}", fileName, args), e);
            }
        }
    }
}
