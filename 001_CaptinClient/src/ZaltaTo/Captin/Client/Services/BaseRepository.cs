/*
 * Base class that composes request URLs: MainSiteUrl prefixes an action path with a base URL, and
 * GetQueryStringUrl appends an encoded query.
 */
using System.Collections.Generic;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Client.Services
{
    [Preserve(AllMembers = true)]
    public abstract class BaseRepository
    {
        private string MainSiteBaseUrl { get; set; }

        private string ClientSiteBaseUrl { get; set; }


        public BaseRepository()
        {
        }

        public string MainSiteUrl(string baseUrl, string actionUrl)
        {
            // Stores the last base URL passed in; the join is plain concatenation with no slash
            // added.
            MainSiteBaseUrl = baseUrl;
            return MainSiteBaseUrl + actionUrl;
        }
         
        public string GetQueryStringUrl(Dictionary<string, string> dictionaryValue, string siteUrl)
        {
            string queryString = ApiUtils.PrepareQueryString(dictionaryValue);
            // The "?" is added only when there is a query, so a null or empty dictionary returns
            // siteUrl unchanged.
            siteUrl = string.Format("{0}{1}", siteUrl, string.IsNullOrEmpty(queryString) ? string.Empty : "?" + queryString);

            return siteUrl;
        }
    }
}
