// Stand-in for Xamarin.Forms (not served here): Device (platform constants, idiom, main-thread invocation, timers, named sizes), OnPlatform<T>, OnIdiom<T>.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";
        public const string UWP = "UWP";

        // This stand-in plays an Android phone.
        public static string RuntimePlatform { get; set; } = Android;
        /// <summary>
        /// Idiom has a public setter and starts at Phone in this stub; in Xamarin.Forms the
        /// platform sets it and callers can only read it.
        /// </summary>
        public static TargetIdiom Idiom { get; set; } = TargetIdiom.Phone;

        public static void BeginInvokeOnMainThread(Action action) => UIDispatcher.Post(action);

        public static Task InvokeOnMainThreadAsync(Action action) => UIDispatcher.InvokeAsync<object>(() =>
        {
            action();
            return null;
        });

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func) => UIDispatcher.InvokeAsync(func);

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) => UIDispatcher.InvokeAsync<object>(async () =>
        {
            await funcTask();
            return null;
        });

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask) => UIDispatcher.InvokeAsync(funcTask);

        static readonly HashSet<Timer> s_timers = new HashSet<Timer>();

        // Calls back on the main thread every interval while the callback returns true.
        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));
            Timer timer = null;
            int running = 0;
            void Stop()
            {
                lock (s_timers)
                    s_timers.Remove(timer);
                timer.Dispose();
            }
            timer = new Timer(_ =>
            {
                if (Interlocked.Exchange(ref running, 1) == 1)
                    return;
                UIDispatcher.Post(() =>
                {
                    bool again = false;
                    try
                    {
                        again = callback();
                    }
                    finally
                    {
                        if (!again)
                            Stop();
                        Volatile.Write(ref running, 0);
                    }
                });
            }, null, Timeout.Infinite, Timeout.Infinite);
            lock (s_timers)
                s_timers.Add(timer);
            timer.Change(interval, interval);
        }

        // Android sizes in dp.
        public static double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            // The table is fixed and does not follow RuntimePlatform, so setting it to iOS still
            // gives these numbers; in Xamarin.Forms the running platform supplies named sizes.
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default:
                    return targetElementType == typeof(Button) ? 14 : targetElementType == typeof(Label) ? 14 : 14;
            }
        }

        public static double GetNamedSize(NamedSize size, Type targetElementType) => GetNamedSize(size, targetElementType, false);

        public static double GetNamedSize(NamedSize size, Element targetElement) => GetNamedSize(size, targetElement?.GetType());
    }

    [ContentProperty("Platforms")]
    public class OnPlatform<T>
    {
        public OnPlatform()
        {
            Platforms = new List<On>();
        }

        bool _androidSet;
        T _android;
        bool _iosSet;
        T _ios;

        public T Default { get; set; }
        public IList<On> Platforms { get; private set; }

        [Obsolete("Android is obsolete as of version 2.3.4. Please use 'Platforms' (or 'On' in XAML) instead.")]
        public T Android
        {
            get => _android;
            set
            {
                _androidSet = true;
                _android = value;
            }
        }

        [Obsolete("iOS is obsolete as of version 2.3.4. Please use 'Platforms' (or 'On' in XAML) instead.")]
        public T iOS
        {
            get => _ios;
            set
            {
                _iosSet = true;
                _ios = value;
            }
        }

        public static implicit operator T(OnPlatform<T> onPlatform)
        {
            if (Device.RuntimePlatform == Device.Android && onPlatform._androidSet)
                return onPlatform._android;
            if (Device.RuntimePlatform == Device.iOS && onPlatform._iosSet)
                return onPlatform._ios;
            foreach (On on in onPlatform.Platforms)
            {
                if (on.Platform == null || !on.Platform.Contains(Device.RuntimePlatform))
                    continue;
                return (T)ValueConverter.ConvertTo(on.Value, typeof(T));
            }
            return onPlatform.Default;
        }
    }

    [ContentProperty("Value")]
    public class On
    {
        [TypeConverter(typeof(ListStringTypeConverter))]
        public IList<string> Platform { get; set; }
        public object Value { get; set; }
    }

    public sealed class ListStringTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (value == null)
                return null;
            var result = new List<string>();
            foreach (string part in value.Split(','))
                result.Add(part.Trim());
            return result;
        }
    }
}
