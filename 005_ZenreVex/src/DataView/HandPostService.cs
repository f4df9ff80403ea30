using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace ZenreVex.DataView
{
    public class HandPostService
    {
        /// <summary>
        /// Returns the URI of the request that produced the response. When redirects are followed,
        /// that is the final address, and it is used as the link.
        /// </summary>
        public static async Task<string> Post(string handHistory)
        {
            var client = new HttpClient();
            var content = CreateForm(handHistory);

            var response = await client.PostAsync("http://replayer.example/Hands/PostHand", content);

            return response.RequestMessage.RequestUri.AbsoluteUri;
        }

        /// <summary>
        /// The posted form: the hand history text and the source of the post.
        /// </summary>
        public static FormUrlEncodedContent CreateForm(string handHistory)
        {
            var values = new Dictionary<string, string>
            {
                {"HandHistory", handHistory},
                {"PostHandSource", "1"}
            };
            return new FormUrlEncodedContent(values);
        }
    }
}
