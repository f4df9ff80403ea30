/*
 * Holds one news item for display and works out the size its picture is shown at. LoadImage
 * downloads the picture and sets Image. OpenImageCommand is available only once Image is set. It
 * opens the item's click URL, or else writes the picture to a PNG named after the item id and
 * opens that file. Convert copies a System.Drawing bitmap's pixels into a WPF BitmapSource.
 */
using System;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common;
using Common.Helpers;
using ZenreVex.Common;
using ImageConverter = System.Drawing.ImageConverter;

namespace ZenreVex.NewsFeed
{
	public class NewsViewModel : ObservableObject, IDisposable
	{
		/// <summary>
		/// The picture is shown at the news item's size, scaled down to MaxImageWidth when wider
		/// with its proportions kept; e.g. 600 by 400 is shown 300 by 200.
		/// </summary>
		public NewsViewModel(News news)
		{
			_news = news;

			if (news.ImageWidth > MaxImageWidth)
			{
				ImageWidth = MaxImageWidth;
				ImageHeight = news.ImageHeight * MaxImageWidth / news.ImageWidth;
			}
			else
			{
				ImageWidth = news.ImageWidth;
				ImageHeight = news.ImageHeight;
			}
		}

		private News _news;

		public News News
		{
			get => _news;
			set
			{
				_news = value;
			}
		}

		public double ImageWidth { get; set; }

		public double ImageHeight { get; set; }

		private const double MaxImageWidth = 300d;

		private bool _isImageLoading;

		public bool IsImageLoading
		{
			get => _isImageLoading;
			set
			{
				_isImageLoading = value;
				RaisePropertyChanged(nameof(IsImageLoading));
			}
		}

		private bool _isLoading;

		public bool IsLoading
		{
			get => _isLoading;
			set
			{
				_isLoading = value;
				RaisePropertyChanged(nameof(IsLoading));
			}
		}

		private BitmapSource _image;

		public BitmapSource Image
		{
			get => _image;
			set
			{
				_image = value;
				RaisePropertyChanged(nameof(Image));
			}
		}

		/// <summary>
		/// Every read of this property builds a new RelayCommand. Its can-execute check repeats the
		/// Image test, so a command created before the image loads is disabled.
		/// </summary>
		public ICommand OpenImageCommand =>
			new RelayCommand(() =>
				{
					if (Image != null)
					{
						try
						{
							if (!string.IsNullOrWhiteSpace(News.ImageClickUrl))
							{
								UrlHelper.OpenUrl(News.ImageClickUrl, null);
							}
							else
							{
								// This relative path resolves against the process's current
								// directory. If the file already exists it is opened as it is and
								// not written again, so an older picture for the same id is
								// reused.
								var filepath = $"News{News.Id}.png";

								if (File.Exists(filepath))
								{
									Process.Start(filepath);
								}
								else
								{
									using (var fileStream = new FileStream(filepath, FileMode.Create))
									{
										var encoder = new PngBitmapEncoder();
										encoder.Frames.Add(BitmapFrame.Create(Image));
										encoder.Save(fileStream);

										Process.Start(filepath);
									}
								}
							}
						}
						catch (Exception exception)
						{
							LogSessions.Main.LogException("Failed to open news image", exception);
						}
					}
				},
				() =>
				{
					return Image != null;
				});

		/// <summary>
		/// Does nothing for items without an image. IsImageLoading is cleared in every case:
		/// success, a null result or an exception. Both a null result and a failure leave Image as
		/// it was.
		/// </summary>
		public async Task LoadImage()
		{
			if (News.HasImage)
			{
				IsImageLoading = true;

				try
				{
					var bitmapImage = await HttpHelper.DownloadImageAsync(News.ImageUrl);

					if (bitmapImage != null)
					{
						LogSessions.Main.LogMessage($"Loaded news image from \"{News.ImageUrl}\"");
						Image = bitmapImage;
					}
					else
					{
						LogSessions.Main.LogMessage(
							$"Loaded news image is null from \"{News.ImageUrl}\"");
					}
				}
				catch (Exception exception)
				{
					LogSessions.Main.LogException(
						$"Failed to download news image \"{News.ImageUrl}\"", exception);
				}

				IsImageLoading = false;
			}
		}

		/// <summary>
		/// The pixels are read as Bgr24 whatever bitmap.PixelFormat says. The buffer length is
		/// Stride times Height; for example, a stride of 900 and a height of 200 give 180000 bytes.
		/// </summary>
		public BitmapSource Convert(System.Drawing.Bitmap bitmap)
		{
			var bitmapData = bitmap.LockBits(
				new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height),
				System.Drawing.Imaging.ImageLockMode.ReadOnly, bitmap.PixelFormat);

			var bitmapSource = BitmapSource.Create(
				bitmapData.Width, bitmapData.Height,
				bitmap.HorizontalResolution, bitmap.VerticalResolution,
				PixelFormats.Bgr24, null,
				bitmapData.Scan0, bitmapData.Stride * bitmapData.Height, bitmapData.Stride);
			// The bits stay locked until BitmapSource.Create has read from Scan0, and are unlocked
			// only after that.
			bitmap.UnlockBits(bitmapData);

			return bitmapSource;
		}

		public void Dispose()
		{
		}
	}
}
