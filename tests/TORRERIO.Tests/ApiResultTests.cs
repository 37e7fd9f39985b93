/*
 * Checks how HttpRepository turns HTTP answers into ApiResult values, against a small HttpListener
 * on loopback whose reply depends only on the request path. The test starts that server, then
 * makes one GET, POST, PUT and DELETE call each. It asserts Success, Data or Message on each
 * result, covering JSON values, plain text, a 400 error and a 401.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Client.Services;
using ZaltaTo.Captin.Client.Utility;

namespace TORRERIO.Tests
{
    /// <summary>
    /// How the client turns the server's answers into an ApiResult: every screen decides on Success, Data and Message.
    /// </summary>
    public class ApiResultTests
    {
        private static (HttpListener, string) Serve(Func<string, (int status, string body)> answer)
        {
            // Port 0 makes the OS choose a free loopback port; the probe is stopped at once so
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            string prefix = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(prefix);
            listener.Start();
            // Fire-and-forget loop that answers one request at a time while the listener is open.
            _ = Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    var context = await listener.GetContextAsync();
                    // Only the absolute path picks the answer, so the HTTP method, query and body
                    // make no difference.
                    var (status, body) = answer(context.Request.Url.AbsolutePath);
                    context.Response.StatusCode = status;
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            });
            return (listener, prefix);
        }

        [Fact]
        public async Task HttpRepositoryTurnsJsonErrorsAndUnauthorizedIntoApiResults()
        {
            // Any other path, such as the DELETE below, gets 401 with an empty body.
            var (listener, baseUrl) = Serve(path => path switch
            {
                "/api/GetAgent" => (200, "\"5d1c0f5e-6a0e-4a43-9f57-1a2b3c4d5e6f\""),
                "/api/UserInfo" => (200, "{\"AuthToken\":\"abc\",\"Success\":true}"),
                "/api/Text" => (200, "done"),
                "/api/Rejected" => (400, "\"The email is not registered\""),
                _ => (401, ""),
            });
            using (listener)
            {
                var repository = new HttpRepository(new RestClient(new TORRERIOXamarinCaptinClientHost()));
                var token = CancellationToken.None;

                // A bare JSON string body is read as a Guid.
                var id = await repository.GetAsync<Guid>(baseUrl + "api/GetAgent", "t", token);
                Assert.True(id.Success);
                Assert.Equal(Guid.Parse("5d1c0f5e-6a0e-4a43-9f57-1a2b3c4d5e6f"), id.Data);

                // Called with a null token, and the JSON object still fills UserInfo.
                var user = await repository.GetAsync<UserInfo>(baseUrl + "api/UserInfo", null, token);
                Assert.Equal("abc", user.Data.AuthToken);

                // "done" is not JSON, yet the result succeeds and carries the raw text in Message.
                var text = await repository.PostAsync<bool>(baseUrl + "api/Text", "", "t", token);
                Assert.True(text.Success);
                Assert.Equal("done", text.Message);

                // On 400, the quoted JSON string becomes Message without its quotes.
                var rejected = await repository.PutAsync<bool>(baseUrl + "api/Rejected", "", "t", token);
                Assert.False(rejected.Success);
                Assert.Equal("The email is not registered", rejected.Message);

                var unauthorized = await repository.DeleteAsync<bool>(baseUrl + "api/Other", "", token);
                Assert.False(unauthorized.Success);
                // A 401 yields the fixed token-expired message, whatever the body holds.
                Assert.Equal(ServerMessage.TokenExpiredMessage, unauthorized.Message);
            }
        }
    }
}
