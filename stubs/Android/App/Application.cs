// Stand-in for Xamarin.Android (not served here): Android.App.Application, the process-wide context.
using Android.Content;

namespace Android.App
{
    public class Application : Context
    {
        static readonly Application s_context = new Application();

        public static Context Context => s_context;

        public override Context ApplicationContext => this;
    }
}
