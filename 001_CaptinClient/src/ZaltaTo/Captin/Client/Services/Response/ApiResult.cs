/*
 * Typed result from HttpRepository, with the deserialized body in Data.
 */
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Client.Services.Response
{
    [Preserve(AllMembers = true)]
    public class ApiResult<T> : BaseApiResult
    {
        public T Data { get; set; }
    }
}
