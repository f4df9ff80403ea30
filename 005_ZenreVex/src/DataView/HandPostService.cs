using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class HandPostService
    {
        /// <summary>
        /// The address the hand form is posted to.
        /// </summary>
        public const string PostHandUrl = "http://replayer.example/Hands/PostHand";

        /// <summary>
        /// Returns the URI of the request that produced the response. When redirects are followed,
        /// that is the final address, and it is used as the link.
        /// </summary>
        public static Task<string> Post(string handHistory)
        {
            return Post(handHistory, new HttpClient());
        }

        /// <summary>
        /// Posts the hand's history text (see Post(string)).
        /// </summary>
        public static Task<string> Post(Hand hand)
        {
            return Post(CreateForm(hand), new HttpClient());
        }

        /// <summary>
        /// Posts through the given client, so the caller chooses how the request is sent.
        /// </summary>
        public static Task<string> Post(string handHistory, HttpClient client)
        {
            return Post(CreateForm(handHistory), client);
        }

        private static async Task<string> Post(FormUrlEncodedContent content, HttpClient client)
        {
            var response = await client.PostAsync(PostHandUrl, content);

            return response.RequestMessage.RequestUri.AbsoluteUri;
        }

        /// <summary>
        /// The posted form of a hand: its hand history text as the room wrote it.
        /// </summary>
        public static FormUrlEncodedContent CreateForm(Hand hand)
        {
            if (hand == null)
            {
                throw new ArgumentNullException(nameof(hand));
            }

            return CreateForm(hand.HHString);
        }

        /// <summary>
        /// The posted form: the hand history text and the source of the post.
        /// </summary>
        public static FormUrlEncodedContent CreateForm(string handHistory)
        {
            var values = new Dictionary<string, string>
            {
                {"HandHistory", handHistory ?? string.Empty},
                {"PostHandSource", "1"}
            };
            return new FormUrlEncodedContent(values);
        }
    }
}
