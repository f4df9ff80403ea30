/*
 * Carries one memory reading for MemoryLimitReached; ToString rounds to whole numbers, e.g. 1023.6
 * used reads 1024mb used.
 */
using System;

namespace Common
{
    public class MemoryEventArgs : EventArgs
    {
        public float AvailableMemoryMb;
        public float UsedMemoryMb;

        public bool OverpassMemoryLimit;

        public override string ToString()
        {
            return $"{Math.Round(UsedMemoryMb)}mb used and {Math.Round(AvailableMemoryMb)}mb available";
        }
    }
}
