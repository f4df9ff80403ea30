/*
 * Four ints in declaration order Left, Top, Right, Bottom with sequential layout, so it can be
 * marshalled as a native rectangle for interop.
 */
using System;
using System.Runtime.InteropServices;

namespace ZenreVex.Common
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public RECT(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}
