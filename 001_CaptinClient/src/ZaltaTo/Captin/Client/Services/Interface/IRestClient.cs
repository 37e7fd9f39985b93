/*
 * Declares the untyped counterpart of those HTTP calls. Each returns ApiContentResult, takes a
 * base URL, a token and a cancellation token, and has an optional api flag.
 */
using System.Threading;
using System.Threading.Tasks;
using ZaltaTo.Captin.Client.Services.Response;

namespace ZaltaTo.Captin.Client.Services.Interface
{
    public interface IRestClient
    {
        /// <summary>
        /// C# takes an optional value from the type used at the call site, so a call through this
        /// interface that omits api passes true whatever default an implementation declares.
        /// </summary>
        Task<ApiContentResult> GetAsync(string baseUrl, string authToken, CancellationToken cancellationToken, bool api = true);
        Task<ApiContentResult> DeleteAsync(string baseUrl, object content, string authToken, CancellationToken cancellationToken, bool api = true);
        Task<ApiContentResult> DeleteAsync(string baseUrl, string authToken, CancellationToken cancellationToken, bool api = true);
        Task<ApiContentResult> PutAsync(string baseUrl, object content, string authToken, CancellationToken cancellationToken, bool api = true);
        Task<ApiContentResult> PostAsync(string baseUrl, object content, string authToken, CancellationToken cancellationToken, bool api = true);
    }
}
