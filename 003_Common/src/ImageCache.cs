/*
 * Supplies the base cache with a factory that builds a WPF Image for a path, leaving Source null
 * when no file exists there.
 */
using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Common
{
    public class ImageCache: KeyValueCache<string, Image>
    {
        private static BitmapImage LoadBitmap(string path)
        {
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            // OnLoad reads the whole file during EndInit, so the file is not kept open afterwards.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.UriSource = new Uri(path);
            bitmap.EndInit();
            return bitmap;
        }

        public ImageCache() : base(path => new Image
        {
            Source = !File.Exists(path) ? null : LoadBitmap(path)
        })
        { 
            
        }
    }
}
