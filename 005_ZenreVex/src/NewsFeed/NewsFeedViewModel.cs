/*
 * Downloads the news feed, wraps each item in a NewsViewModel and then loads each item's picture
 * one after another. The panel opens by itself when the newest item's id is above the id saved in
 * ConfigNewsFeed. Closing the panel saves the id of the first item so it counts as seen. A failed
 * download is logged and leaves the current list in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using Common.Helpers;
using ZenreVex.Common;

namespace ZenreVex.NewsFeed
{
	public class NewsFeedViewModel : ObservableObject, IDisposable
	{
		private List<NewsViewModel> _news;

		public List<NewsViewModel> News
		{
			get => _news;
			set
			{
				_news = value;
				RaisePropertyChanged(nameof(News));
			}
		}

		private bool _hasNews;

		public bool HasNews
		{
			get => _hasNews;
			set
			{
				_hasNews = value;
				RaisePropertyChanged(nameof(HasNews));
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

		private bool _isExpanded;

		public bool IsExpanded
		{
			get => _isExpanded;
			set
			{
				_isExpanded = value;
				// Collapsing the panel marks the first item as seen, so the feed is taken to be
				// ordered newest first. An empty or null list saves nothing.
				if (!value && News?.Count > 0)
				{
					ConfigNewsFeed.I.LastViewedNewsId = News.First().News.Id;
					ConfigNewsFeed.I.Save();
				}

				RaisePropertyChanged(nameof(IsExpanded));
			}
		}

		public async Task LoadAsync()
		{
			IsLoading = true;

			NewsFeed newsFeed = null;

			try
			{
				newsFeed = await new NewsFeedService().DownloadAsync();
			}
			catch (Exception exception)
			{
				LogSessions.Main.LogException("Failed to load news feed", exception);
			}

			IsLoading = false;

			if (newsFeed != null && newsFeed.News.Count > 0)
			{
				// An id of 0 means nothing has been viewed yet. Otherwise the panel expands only
				// for a newer first item: with a saved id of 5, a first id of 7 expands it and a
				// first id of 5 does not.
				if (ConfigNewsFeed.I.LastViewedNewsId == 0
					|| newsFeed.News.First().Id > ConfigNewsFeed.I.LastViewedNewsId)
				{
					IsExpanded = true;
				}
			}

			// This runs even when the feed has no items, so HasNews becomes false.
			if (newsFeed != null)
			{
				LogSessions.Main.LogMessage($"Loaded {newsFeed.News.Count} news");

				News = newsFeed.News.Select(x => new NewsViewModel(x)
				{
					IsImageLoading = x.HasImage // there is an image to download
				}).ToList();
				HasNews = News.Count > 0;

				// Each image finishes downloading before the next one starts. Failures are caught
				// inside LoadImage, so one bad image does not stop the rest.
				foreach (var viewModel in News.Where(x => x.News.HasImage))
				{
					await viewModel.LoadImage();
				}
			}
		}

		public void Dispose()
		{
			News?.ForEach(x => x.Dispose());
		}
	}
}
