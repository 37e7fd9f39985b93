/*
 * Fields shared by raw and typed results: outcome flags, a message and the raw response bytes.
 */
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Client.Services.Response
{
    [Preserve(AllMembers = true)]
    public class BaseApiResult
    {
        public bool Success { get; set; }
        public bool Cancelled { get; set; }
        public string Message { get; set; }
        public byte[] StreamContent { get; set; }
    }
}
