// Stand-in for Plugin.CurrentActivity (not served here): CrossCurrentActivity.Current.Init accepts the activity; nothing reads it back.
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();
    }

    sealed class CurrentActivityImplementation : ICurrentActivity
    {
        /// <summary>
        /// Keeps nothing in this stub; the plugin stores the activity as its current one.
        /// </summary>
        public void Init(Activity activity, Bundle bundle)
        {
        }
    }
}
