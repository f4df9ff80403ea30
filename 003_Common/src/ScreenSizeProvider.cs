/*
 * Returns the primary screen's width and height as a Size in WPF device-independent units, not
 * physical pixels.
 */
using System.Windows;
using System.Runtime.CompilerServices;

namespace Common
{
    public class ScreenSizeProvider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Size GetScreenSize()
        {
            var sizeX = SystemParameters.PrimaryScreenWidth;
            var sizeY = SystemParameters.PrimaryScreenHeight;
            return new Size(sizeX, sizeY);
        }
    }
}
