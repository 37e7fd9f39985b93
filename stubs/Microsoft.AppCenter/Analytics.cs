// Stand-in for Microsoft.AppCenter.Analytics (not served here): the Analytics service type handed to AppCenter.Start.
namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
    }
}
