/*
 * Loads image files as bitmaps and keeps each one in a dictionary keyed by the path string as
 * given, so repeated calls with that string share one bitmap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;

namespace Common
{
    public class BitmapCache
    {
        public Dictionary<string, BitmapSource> Bitmaps = new Dictionary<string, BitmapSource>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BitmapSource GetBitmap(string filePath)
        {
            BitmapSource img;
            if (Bitmaps.TryGetValue(filePath, out img))
            {
                return img;
            }

            // A missing file returns null and is not stored, so the disk is checked again on every
            // call for that path.
            if (File.Exists(filePath))
            {
                img = new BitmapImage(new Uri(Path.GetFullPath(filePath)));
                Bitmaps.Add(filePath, img);
                return img;
            }

            return null;
        }
    }
}
