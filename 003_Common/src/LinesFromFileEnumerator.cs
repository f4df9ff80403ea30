/*
 * Reads a text file one line at a time through a shared-access stream, passing each line through
 * RemoveStrokeEndings before exposing it as Current. Reset is where the streams are opened, and it
 * first closes whatever is open, so reopening never leaks the previous stream; read failures end
 * the enumeration instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Common
{
    /// <summary>
    /// Yields the lines of one file, opened (shared) on construction; Reset starts again from the
    /// top. A missing file gives no lines.
    /// </summary>
    public class LinesFromFileEnumerator : IEnumerator<string>
    {
        private readonly string _filePath;

        private FileStream _fileStream;
        private StreamReader _streamReader;

        public LinesFromFileEnumerator(string filePath)
        {
            _filePath = filePath;
            Reset();
        }

        public void Dispose()
        {
            _streamReader?.Dispose();

            _fileStream?.Dispose();

            // Clearing the reader makes a later MoveNext return false through the null-conditional
            // read instead of touching a disposed reader.
            _streamReader = null;
        }

        public bool MoveNext()
        {
            try
            {
                string curLine = null;

                try
                {
                    curLine = _streamReader?.ReadLine();
                }
                catch (Exception e)
                {
                    return false;
                }

                if (curLine != null)
                {
                    // Current keeps the last line after MoveNext returns false, since it is only
                    // set when a line was read.
                    Current = curLine.RemoveStrokeEndings();

                    return true;
                }
            }
            catch (ObjectDisposedException e)
            {
            }

            return false;
        }

        public void Reset()
        {
            Dispose();

            if (!File.Exists(_filePath))
            {
                return;
            }

            _fileStream = new FileStream(_filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite); // the file should be accessible always
            _streamReader = new StreamReader(_fileStream);
        }

        public string Current { get; private set; }

        object IEnumerator.Current => Current;
    }
}
