// Stand-in for Xamarin.Android (not served here): Android.Net.Uri (Parse and the decoded path).
namespace Android.Net
{
    public class Uri
    {
        readonly System.Uri _uri;

        Uri(System.Uri uri)
        {
            _uri = uri;
        }

        /// <summary>
        /// Malformed text throws UriFormatException here, while Android's Parse does not validate
        /// and never throws.
        /// </summary>
        public static Uri Parse(string uriString) => new Uri(new System.Uri(uriString, System.UriKind.RelativeOrAbsolute));

        public string Path => _uri.IsAbsoluteUri ? System.Uri.UnescapeDataString(_uri.AbsolutePath) : System.Uri.UnescapeDataString(_uri.OriginalString.Split('?', '#')[0]);
    }
}
