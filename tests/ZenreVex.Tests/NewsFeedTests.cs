using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;
using ZenreVex.NewsFeed;

namespace ZenreVex.Tests
{
	public class NewsFeedTests
	{
		[Fact]
		public void DownloadAsync_ParsesFeedServedAtConfiguredUrl()
		{
			using (new TempDirectory())
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				var port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				var listener = new HttpListener();
				listener.Prefixes.Add($"http://127.0.0.1:{port}/");
				listener.Start();
				string query = null;
				var serve = Task.Run(() =>
				{
					var context = listener.GetContext();
					query = context.Request.Url.Query;
					var body = Encoding.UTF8.GetBytes("{\"News\":[{\"Id\":7,\"Title\":\"Hello\",\"Body\":\"<p>Hi</p>\",\"Date\":\"2021-10-10T12:00:00\",\"ImageUrl\":\"http://127.0.0.1/a.png\"}]}");
					context.Response.ContentType = "application/json";
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				});
				var previousUrl = ConfigNewsFeed.I.NewsFeedUrl;
				// A fresh install asks the product's news service.
				Assert.Equal("https://newsfeed.example//NewsFeedAPI//GetNews", previousUrl);
				try
				{
					ConfigNewsFeed.I.NewsFeedUrl = $"http://127.0.0.1:{port}/GetNews";
					var feed = new NewsFeedService().DownloadAsync().Result;

					serve.Wait();
					Assert.Equal("?language=" + (int)Config.ConfigLanguage.I.Language, query);
					var news = Assert.Single(feed.News);
					Assert.Equal(7, news.Id);
					Assert.Equal("Hello", news.Title);
					Assert.Equal("<p>Hi</p>", news.Body);
					Assert.Equal(new System.DateTime(2021, 10, 10, 12, 0, 0), news.Date);
					Assert.True(news.HasImage);
				}
				finally
				{
					ConfigNewsFeed.I.NewsFeedUrl = previousUrl;
					listener.Close();
				}
			}
		}
	}
}
