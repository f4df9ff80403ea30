using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Common
{
    public class ImageCache: KeyValueCache<string, Image>
    {
        /// <summary>
        /// OnLoad reads the file at load so the file is not held open; a missing path yields an
        /// Image with no source.
        /// </summary>
        public ImageCache() : base(path => new Image
        {
            Source = !File.Exists(path) ? null : new BitmapImage(new Uri(path)) {CacheOption = BitmapCacheOption.OnLoad}
        })
        { 
            
        }
    }
}
