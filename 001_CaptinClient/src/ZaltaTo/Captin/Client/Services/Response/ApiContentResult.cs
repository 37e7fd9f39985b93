/*
 * Raw result from RestClient, holding the response body as text in Content.
 */
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Client.Services.Response
{
    [Preserve(AllMembers = true)]
    public class ApiContentResult : BaseApiResult
    {
        public string Content { get; set; }

    }
}
