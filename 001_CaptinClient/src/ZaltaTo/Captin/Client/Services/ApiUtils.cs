/*
 * Static helpers that turn request data into HTTP pieces: a JSON request message for RestClient
 * and a URL query string for BaseRepository.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Client.Services
{
    [Preserve(AllMembers = true)]
    public class ApiUtils
    {
        public ApiUtils()
        {
        }

        /// <summary>
        /// Sets Accept to application/json. A non-null payload becomes a UTF-8 JSON body, and null
        /// means no body. The url must be absolute, because new Uri(string) throws
        /// UriFormatException for a relative one.
        /// </summary>
        public static HttpRequestMessage CreateWebApiRequestMessage(string url, object payload, HttpMethod method)
        {
            return new HttpRequestMessage
            {
                Headers = { { "Accept", "application/json" } },
                Method = method,
                Content = payload != null ? new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json") : (HttpContent)null,
                RequestUri = new Uri(url)
            };
        }
        public static string PrepareQueryString(Dictionary<string, string> values)
        {
            if (values == null || values.Count == 0) 
            {
                return string.Empty;
            }
            // Only values are URL-encoded and keys are used as given; for example {"q": "a b"}
            // gives "q=a+b".
            IEnumerable<string> query = values.Select(x => x.Key + "=" + System.Net.WebUtility.UrlEncode(x.Value));
            return string.Join("&", query);
        }
    }
}
