// Stand-in for Xamarin.Android (not served here): the Android.Widget namespace, which MainActivity imports and does not use.
namespace Android.Widget
{
    /// <summary>
    /// Defines no widget types, unlike Xamarin.Android's Android.Widget, which holds TextView,
    /// Button and others.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
