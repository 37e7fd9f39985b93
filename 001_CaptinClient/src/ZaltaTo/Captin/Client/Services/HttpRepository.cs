/*
 * Wraps an IRestClient so callers get typed results. Each verb method forwards to the matching
 * client call and hands the raw ApiContentResult to ConvertToApiResult. That method decides
 * success, deserializes JSON bodies into Data, keeps non-JSON bodies as text and bytes, and takes
 * an error message from the body or from the client. Network, status and cancellation handling
 * happen in the client; this class only interprets the client's result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using ZaltaTo.Captin.Client.Exceptions;
using ZaltaTo.Captin.Client.Services.Interface;
using ZaltaTo.Captin.Client.Services.Response;
using ZaltaTo.Captin.Client.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZaltaTo.Captin.Client.Services
{
    [Preserve(AllMembers = true)]
    public class HttpRepository : IHttpRepository
    {
        private IRestClient client;

        public HttpRepository( IRestClient client)
        {
            this.client = client;
        }

        public async Task<ApiResult<TEntity>> GetAsync<TEntity>(string url, string authToken, CancellationToken cancellationToken)
        {
            var responseResult = await client.GetAsync(url, authToken, cancellationToken, true).ConfigureAwait(false);            
            return ConvertToApiResult<TEntity>(responseResult);
        }

        public async Task<ApiResult<TEntity>> PostAsync<TEntity>(string url, object content, string authToken,  CancellationToken cancellationToken)
        {
            var responseResult = await client.PostAsync(url, content, authToken, cancellationToken, true).ConfigureAwait(false);
            return ConvertToApiResult<TEntity>(responseResult);
        }

        public async Task<ApiResult<TEntity>> PutAsync<TEntity>(string url, object content, string authToken, CancellationToken cancellationToken)
        {
            var responseResult = await client.PutAsync(url, content, authToken, cancellationToken, true).ConfigureAwait(false);
            return ConvertToApiResult<TEntity>(responseResult);
        }

        public async Task<ApiResult<TEntity>> DeleteAsync<TEntity>(string url, string authToken, CancellationToken cancellationToken)
        {
            var responseResult = await client.DeleteAsync(url, authToken, cancellationToken, true).ConfigureAwait(false);
            return ConvertToApiResult<TEntity>(responseResult);
        }

        public async Task<ApiResult<TEntity>> DeleteAsync<TEntity>(string url, object content, string authToken,  CancellationToken cancellationToken)
        {
            var responseResult = await client.DeleteAsync(url, content, authToken, cancellationToken, true).ConfigureAwait(false);
            return ConvertToApiResult<TEntity>(responseResult);
        }

        public ApiResult<TEntity> ConvertToApiResult<TEntity>(ApiContentResult responseResult)
        {
            var ret = new ApiResult<TEntity>();
            // A successful non-blank body takes one of two paths. Valid JSON fills Data; anything
            // else keeps the raw bytes in StreamContent and the text in Message, and is still
            // counted as success.
            if (responseResult.Success && !string.IsNullOrWhiteSpace(responseResult.Content))
            {
                // ValidateJSON accepts any JSON token, so a body such as 42 or true also takes the
                // Data path.
                if (ValidateJSON(responseResult.Content))
                {
                    var result = JsonUtility.Deserialize<TEntity>(responseResult.Content);
                    ret.Data = result;
                    ret.Success = true;
                    return ret;
                }
                else
                {
                    ret.StreamContent = responseResult.StreamContent;
                    ret.Message = responseResult.Content;
                    ret.Success = true;

                    return ret;
                }              
            }

            // A successful response with a null or empty body, such as a 204, reports success with
            // Data left at its default.
            if (responseResult.Success && string.IsNullOrEmpty(responseResult.Content))
            {
                ret.Success = true;
                return ret;
            }

            if (!string.IsNullOrWhiteSpace(responseResult.Content))
            {
                 // Only a JSON string literal survives the as-cast. A body like {"error":1} parses
                 // to a JObject, which gives null, so the message falls back to the client's, such
                 // as the bad-request text for a 400.
                 var result = ValidateJSON(responseResult.Content) ? JsonConvert.DeserializeObject(responseResult.Content)  as string : null;
                ret.Success = false;
                ret.Cancelled = responseResult.Cancelled;

                // A cancelled request reports an empty message, whatever the body said.
                ret.Message =  responseResult.Cancelled ? string.Empty : result ?? responseResult.Message;
                
                return ret;
            }

            // When there is no body at all, for example when offline or after a caught exception,
            // only the client's message remains.
            ret.Success = false;
            ret.Message = responseResult.Message;

            return ret;
        }

        public bool ValidateJSON(string s)
        {
            try
            {
                // Only JsonReaderException is caught, so the result is false only when Newtonsoft
                // fails to read the text.
                JToken.Parse(s);
                return true;
            }
            catch (JsonReaderException)
            {
                return false;
            }
        }
    }
}
