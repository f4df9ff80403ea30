using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace Common.Helpers
{
    public static class HttpHelper
    {
        /// <summary>
        /// Downloads an image; null when the address is empty or the download or decoding fails.
        /// The image is frozen so it can be used on any thread.
        /// </summary>
        public static async Task<BitmapImage> DownloadImageAsync(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
                return null;

            try
            {
                byte[] bytes;
                using (var client = new WebClient())
                    bytes = await client.DownloadDataTaskAsync(url).ConfigureAwait(false);

                var image = new BitmapImage();
                using (var stream = new MemoryStream(bytes))
                {
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.StreamSource = stream;
                    image.EndInit();
                }
                image.Freeze();
                return image;
            }
            catch (Exception e)
            {
                Logger.Main.LogException("HttpHelper.DownloadImageAsync " + url, e);
                return null;
            }
        }
    }
}
