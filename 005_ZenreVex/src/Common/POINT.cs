/*
 * A pair of int coordinates with sequential layout, so it matches a native two-int point structure
 * in interop.
 */
using System;
using System.Runtime.InteropServices;

namespace ZenreVex.Common
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int X;
        public int Y;

        public POINT(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
