// Stand-in for Xamarin.Android (not served here): Android.Runtime (ResourceIdManager, AndroidEnvironment.UnhandledExceptionRaiser, GeneratedEnumAttribute).
using System;

namespace Android.Runtime
{
    // The generated Resource class calls this to fix up library resource ids; there are no libraries to fix up here.
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        // Raised for an exception that escapes to the main loop (the UI thread here).
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        // True if a handler marked it handled.
        internal static bool Raise(Exception exception)
        {
            var args = new RaiseThrowableEventArgs(exception);
            UnhandledExceptionRaiser?.Invoke(null, args);
            return args.Handled;
        }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public class GeneratedEnumAttribute : Attribute
    {
    }
}
