/*
 * Data types for a news feed, plus a service that downloads it. NewsFeed and News carry protobuf
 * contract attributes with numbered fields. DownloadAsync reads the feed over HTTP as a JSON
 * string and deserializes it with JsonHelper. The configured language is added as a query
 * parameter.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Common;
using ZenreVex.Config;
using ProtoBuf;

namespace ZenreVex.NewsFeed
{
    [ProtoContract]
    public class NewsFeed
    {
        [ProtoMember(1)]
        public List<News> News;
    }

    [ProtoContract]
    public class News
    {
        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public string Title { get; set; }

        [ProtoMember(3)]
        public string Body { get; set; }

        [ProtoMember(4)]
        public System.DateTime Date { get; set; }

        [ProtoMember(5)]
        public string ImageUrl { get; set; }

        [ProtoMember(6)]
        public Common.Languages Language { get; set; }

        /// <summary>
        /// ImageWidth, ImageHeight and ImageClickUrl have no ProtoMember number, so protobuf
        /// serialization skips them.
        /// </summary>
        public double ImageWidth { get; set; }

        public double ImageHeight { get; set; }

        public bool HasImage => !string.IsNullOrWhiteSpace(ImageUrl);

        public string ImageClickUrl { get; set; }
    }
    
    public class NewsFeedService
    {
        /// <summary>
        /// Read once in the static constructor, so a later language change is not seen here; the
        /// enum goes out as its number, e.g. value 1 becomes "1".
        /// </summary>
        static string _language;

        static NewsFeedService()
        {
            _language = ((int)ConfigLanguage.I.Language).ToString();
        }

        /// <summary>
        /// GETs the feed as JSON from the address set in ConfigNewsFeed.NewsFeedUrl, with the
        /// language as query, e.g. "http://127.0.0.1:8080/GetNews?language=1". With no address
        /// set, nothing is requested and this throws.
        /// </summary>
        public async Task<NewsFeed> DownloadAsync()
        {
            var url = string.Format( "{0}?language={1}", ConfigNewsFeed.I.NewsFeedUrl, _language );

            // GetStringAsync throws HttpRequestException on a non-success status, and nothing here
            // catches it.
            var downloadStr = await new HttpClient().GetStringAsync( url );
            NewsFeed newsFeed = JsonHelper.Deserialize<NewsFeed>( downloadStr );

            return newsFeed;
        }
    }
}
