/*
 * Sends HTTP requests and turns every outcome into an ApiContentResult instead of throwing. All
 * public verb methods go through SendAsync. SendAsync first asks the injected ICaptinClientHost
 * whether the network is up, then sends with a fresh HttpClient and records the body as both text
 * and bytes. It maps a few status codes to ServerMessage texts and sets Success from the status
 * range. Exceptions during the send become a failed result, with Cancelled set for request and
 * cancellation failures.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using ZaltaTo.Captin.Client.Services.Interface;
using ZaltaTo.Captin.Client.Services.Response;
using ZaltaTo.Captin.Client.Utility;

namespace ZaltaTo.Captin.Client.Services
{
    [Preserve(AllMembers = true)]
    public class RestClient : IRestClient
    {
        private ICaptinClientHost captinClientHost;

        public RestClient(ICaptinClientHost captinClientHost)
        {
            this.captinClientHost = captinClientHost;
        }

        private async Task<ApiContentResult> SendAsync(string baseUrl, object content, HttpMethod method, string authToken, CancellationToken cancellationToken, bool api = true)
        {
            var result = new ApiContentResult();

            // When offline, no request is made; the result fails with the no-internet message and
            // Cancelled stays false.
            if (this.captinClientHost.IsNetworkConnected())
            {
                // A new handler and client are created for each call and disposed when it ends, so
                // no connection state carries over between requests.
                using(HttpClientHandler handler = new HttpClientHandler())
                {
                    using (HttpClient client = new HttpClient(handler))
                    {
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken);

                        // This is set before the first send because HttpClientHandler rejects
                        // property changes once a request has gone out. Bodies compressed with
                        // gzip or deflate are decoded before they are read.
                        handler.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;

                        var requestMessage = ApiUtils.CreateWebApiRequestMessage(baseUrl, content, method);


                        try
                        {
                            // SendAsync's default completion option buffers the whole body, which
                            // lets it be read as a string and then again as bytes.
                            using (HttpResponseMessage response = await client.SendAsync(requestMessage, cancellationToken).ConfigureAwait(false))
                            {
                                var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                                var streamResult = await response.Content.ReadAsByteArrayAsync();

                                result.Content = responseContent;
                                result.StreamContent = streamResult;

                                // Only 401, 400 and 500 get a message here. Any other status, such
                                // as 404, leaves Message null and still passes the body on in
                                // Content.
                                if (response.StatusCode == HttpStatusCode.Unauthorized)
                                {
                                    result.Message = ServerMessage.TokenExpiredMessage;
                                }
                                else if (response.StatusCode == HttpStatusCode.BadRequest)
                                {
                                    result.Message = ServerMessage.BadRequestMessage;
                                }
                                else if (response.StatusCode == HttpStatusCode.InternalServerError)
                                {
                                    result.Message = ServerMessage.ServerErrorMessage;
                                }

                                // Success depends on the status alone, so an error body still
                                // reaches Content for HttpRepository to read.
                                result.Success = IsResponseCodeValid(response);
                            }
                        }
                        catch (HttpRequestException ex)
                        {
                            // A failed request, such as a refused connection, is reported as
                            // cancelled with the no-internet message.
                            result.Cancelled = true;
                            result.Success = false;
                            result.Message = ServerMessage.NoInternetConnectionMessage;
                        }
                        catch (OperationCanceledException ex)
                        {
                            // This catch covers both a cancelled token and the HttpClient timeout,
                            // because TaskCanceledException derives from
                            // OperationCanceledException. The message is left empty.
                            result.Cancelled = true;
                            result.Success = false;
                            result.Message = string.Empty;
                        }
                        catch(AggregateException ex)
                        {
                            // Joins each inner exception's message on its own line.
                            var sb = new StringBuilder();
                            foreach(var inner in ex.InnerExceptions)
                            {
                                sb.AppendLine(inner.Message);
                            }

                            result.Message = sb.ToString();
                            result.Success = false;

                        }
                        catch (Exception ex)
                        {
                            result.Success = false;
                            // A message containing NameResolutionFailure is replaced with a hint
                            // about the server address; any other message is passed through
                            // unchanged.
                            result.Message = ex.Message.Contains("NameResolutionFailure") ? "Check your server address and internet connection" : ex.Message;

                        }
                    }

                }

            }
            else
            {
                result.Message = ServerMessage.NoInternetConnectionMessage;
                result.Success = false;
            }
            return result;
        }

        private bool IsResponseCodeValid(HttpResponseMessage response)
        {
            // Any status from 200 through 299 counts as success, so 204 is success and 304 is not.
            int numericResponse = (int)response.StatusCode;
            return (numericResponse >= 200 && numericResponse <= 299);
        }

        public async Task<ApiContentResult> GetAsync(string baseUrl, string authToken, CancellationToken cancellationToken, bool api = true)
        {
            return await SendAsync(baseUrl, null, HttpMethod.Get, authToken, cancellationToken, api).ConfigureAwait(false);
        }

        public async Task<ApiContentResult> DeleteAsync(string baseUrl, object content, string authToken,  CancellationToken cancellationToken, bool api = true)
        {
            return await SendAsync(baseUrl, content, HttpMethod.Delete, authToken, cancellationToken, api).ConfigureAwait(false);
        }

        public async Task<ApiContentResult> DeleteAsync(string baseUrl, string authToken, CancellationToken cancellationToken, bool api = true)
        {
            // Passes a null body, so the DELETE is sent without content.
            return await this.DeleteAsync(baseUrl, null, authToken, cancellationToken, api).ConfigureAwait(false);
        }

        public async Task<ApiContentResult> PutAsync(string baseUrl, object content, string authToken, CancellationToken cancellationToken, bool api = true)
        {
            return await SendAsync(baseUrl, content, HttpMethod.Put, authToken, cancellationToken, api).ConfigureAwait(false);
        }

        public async Task<ApiContentResult> PostAsync(string baseUrl, object content, string authToken, CancellationToken cancellationToken, bool api = true)
        {
            return await SendAsync(baseUrl, content, HttpMethod.Post, authToken, cancellationToken, api).ConfigureAwait(false);
        }
    }
}
