/*
 * Performs login over HTTP: AuthenticateUserAsync overrides the base stub, sends the email and
 * password as a GET query to the login endpoint through HttpRepository, and returns the
 * deserialized UserInfo.
 */
using Microsoft.AspNetCore.Http.Connections.Client;
using Microsoft.AspNetCore.SignalR.Client;
using ZaltaTo.Captin.Client.Services;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Client
{
    [Preserve(AllMembers = true)]
    public class CaptinConnectionManager : CaptinConnectionManagerBase, ICaptinConnectionManager
    {
        public CaptinConnectionManager()
        {
        }
                
        public async override Task<UserInfo> AuthenticateUserAsync(string user, string password)
        {
            Dictionary<string, string> q = new Dictionary<string, string>();
            q.Add("email", user);
            q.Add("password", password);

            // MainSiteUrl adds no separator, so BaseURL must end in a slash; for example "X/"
            // gives "X/api/account/login".
            string url = MainSiteUrl(this.BaseURL, $"api/account/login");
            url = GetQueryStringUrl(q, url);

            var result = await this.HttpRepository.GetAsync<UserInfo>(url, null, new CancellationTokenSource().Token);

            // Data is null unless the call succeeded with a JSON body.
            return result.Data;
        }
    }
}
