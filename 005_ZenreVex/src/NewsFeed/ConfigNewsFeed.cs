using Common;
using ProtoBuf;

namespace ZenreVex.NewsFeed
{
	[ProtoContract]
	public class ConfigNewsFeed : SingleFileObject<ConfigNewsFeed>
	{
		private static ConfigNewsFeed instance;

		/// <summary>
		/// Loaded from its file once, on first access.
		/// </summary>
		public static ConfigNewsFeed I => instance ?? ( instance = new ConfigNewsFeed().Load() );

		/// <summary>
		/// Tag 1 identifies this value in saved data.
		/// </summary>
		[ProtoMember( 1 )]
		public int LastViewedNewsId { get; set; }

		/// <summary>
		/// Address the news feed is read from; by default the product's news service.
		/// </summary>
		[ProtoMember( 2 )]
		public string NewsFeedUrl { get; set; } = "https://newsfeed.example//NewsFeedAPI//GetNews";
	}
}
