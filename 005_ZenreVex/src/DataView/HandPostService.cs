/*
 * Uploads a hand history as a URL-encoded form to a replayer endpoint. It returns the absolute URI
 * of the request behind the response, not the response body.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace ZenreVex.DataView
{
    public class HandPostService
    {
        public static async Task<string> Post(string handHistory)
        {
            var client = new HttpClient();
            var values = new Dictionary<string, string>
            {
                {"HandHistory", handHistory},
                {"PostHandSource", "1"}
            };
            var content = new FormUrlEncodedContent(values);

            var response = await client.PostAsync("http://replayer.example/Hands/PostHand", content);

            // When HttpClient follows redirects, this URI is the final one, so it can differ from
            // the posted address.
            return response.RequestMessage.RequestUri.AbsoluteUri;
        }
    }
}
