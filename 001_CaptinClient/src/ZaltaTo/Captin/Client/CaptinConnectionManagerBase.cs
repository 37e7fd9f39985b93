/*
 * Holds the state a client shares across calls: the base URL, an authentication cookie, an HTTP
 * repository and a SignalR hub connection. LoginAsync forwards to the virtual
 * AuthenticateUserAsync, which subclasses override. InitializeConnectionAsync builds the hub
 * connection and CloseConnectionAsync stops and clears it, so the two must be called in that
 * order. DumpCookies writes cookie details to the console.
 */
using Microsoft.AspNetCore.SignalR.Client;
using ZaltaTo.Captin.Client.Services.Interface;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Client
{
    [Preserve(AllMembers = true)]
    public class CaptinConnectionManagerBase : Services.BaseRepository, ICaptinConnectionManager
    {

        public Cookie AuthenticationCookie { get; set; }
        public HubConnection Connection { get; set; }
        public string BaseURL { get; set; }
        public IHttpRepository HttpRepository { get; set; }        
        private string _myAccessToken = "";

       
        public async Task<UserInfo> LoginAsync(string username, string password)
        {
            return await AuthenticateUserAsync(username, password);
        }

        public async Task InitializeConnectionAsync()
        {

            // Builds the hub but does not start it. The hub path is appended to BaseURL, and
            // requests carry AuthenticationCookie and a bearer token from _myAccessToken.
            Connection = new HubConnectionBuilder()
               .WithUrl(BaseURL + "/Hubs/captinHub", (options) =>
               {
                   options.Cookies.Add(AuthenticationCookie);
                   options.AccessTokenProvider = () =>
                   {
                       return Task.FromResult(_myAccessToken);
                   };

               })
               .Build();

            // After any close, the handler waits a random 0 to 4 seconds and then starts the
            // connection again. Next(0, 5) excludes 5, and the result is multiplied by 1000 ms.
            Connection.Closed += async (error) =>
           {
               await Task.Delay(new Random().Next(0, 5) * 1000);

               await Connection.StartAsync();
           };

        }

        public async Task CloseConnectionAsync()
        {
            // Connection is null before InitializeConnectionAsync and after this method, so
            // calling this method at either time throws NullReferenceException.
            await Connection.StopAsync(CancellationToken.None);
            Connection = null;
        }

        /// <summary>
        /// The base version returns an empty UserInfo; CaptinConnectionManager overrides it with a
        /// real login.
        /// </summary>
        public virtual async Task<UserInfo> AuthenticateUserAsync(string user, string password)
        {
            return new UserInfo();
        }

        public void DumpCookies(CookieCollection cookies)
        {
            foreach (Cookie cookie in cookies)
            {
                Console.WriteLine("\nCookie:");
                Console.WriteLine("{0} = {1}", cookie.Name, cookie.Value);
                Console.WriteLine("Domain: {0}", cookie.Domain);
                Console.WriteLine("Path: {0}", cookie.Path);
                Console.WriteLine("Port: {0}", cookie.Port);
                Console.WriteLine("Secure: {0}", cookie.Secure);

                Console.WriteLine("When issued: {0}", cookie.TimeStamp);
                Console.WriteLine("Expires: {0} (expired? {1})",
                    cookie.Expires, cookie.Expired);
                Console.WriteLine("Don't save: {0}", cookie.Discard);
                Console.WriteLine("Comment: {0}", cookie.Comment);
                Console.WriteLine("Uri for comments: {0}", cookie.CommentUri);
                Console.WriteLine("Version: RFC {0}", cookie.Version == 1 ? "2109" : "2965");

                // Show the string representation of the cookie.
                Console.WriteLine("String: {0}", cookie.ToString());
            }
        }


    }
}
