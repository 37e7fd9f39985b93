/*
 * Declares generic HTTP calls that return ApiResult<TEntity>, each taking a URL, an auth token
 * string and a cancellation token; POST, PUT and one DELETE overload also take a content object.
 */
using System.Threading;
using System.Threading.Tasks;
using ZaltaTo.Captin.Client.Services.Response;

namespace ZaltaTo.Captin.Client.Services.Interface
{
    public interface IHttpRepository
    {
        Task<ApiResult<TEntity>> GetAsync<TEntity>(string url, string authToken, CancellationToken cancellationToken);
        Task<ApiResult<TEntity>> PostAsync<TEntity>(string url, object content, string authToken, CancellationToken cancellationToken);
        Task<ApiResult<TEntity>> PutAsync<TEntity>(string url, object content, string authToken, CancellationToken cancellationToken);
        Task<ApiResult<TEntity>> DeleteAsync<TEntity>(string url, string authToken, CancellationToken cancellationToken);
        /// <summary>
        /// This DELETE overload differs from the one above only by its content object, which lets a
        /// caller send a body with a delete.
        /// </summary>
        Task<ApiResult<TEntity>> DeleteAsync<TEntity>(string url, object content, string authToken, CancellationToken cancellationToken);
    }
}
