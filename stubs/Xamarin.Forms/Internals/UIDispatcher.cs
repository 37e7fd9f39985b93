// Stand-in for Xamarin.Forms (not served here): the main (UI) thread that Device.BeginInvokeOnMainThread and bindings post to.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms.Internals
{
    // A single thread with a SynchronizationContext, so awaits in UI code come back to it, as on a phone.
    // The screen stand-in and tests run UI work with Invoke (wait) or Post (queue).
    public static class UIDispatcher
    {
        sealed class Context : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => UIDispatcher.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => UIDispatcher.Invoke(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }

        static readonly BlockingCollection<Action> s_queue = new BlockingCollection<Action>();
        static readonly object s_lock = new object();
        static Thread s_thread;
        static int s_busy;

        public static event EventHandler<Exception> UnhandledException;

        public static SynchronizationContext SynchronizationContext { get; } = new Context();

        public static Thread MainThread
        {
            get
            {
                EnsureStarted();
                return s_thread;
            }
        }

        public static bool IsMainThread => Thread.CurrentThread == MainThread;

        static void EnsureStarted()
        {
            if (s_thread != null)
                return;
            lock (s_lock)
            {
                if (s_thread != null)
                    return;
                var thread = new Thread(Loop) { IsBackground = true, Name = "Xamarin.Forms main thread" };
                s_thread = thread;
                thread.Start();
            }
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(SynchronizationContext);
            foreach (Action action in s_queue.GetConsumingEnumerable())
            {
                // An exception from posted work is caught and passed to Report, and the loop goes
                // on with the next action. On the main thread of a real Xamarin.Forms app, an
                // unhandled exception like this ends the app.
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Report(e);
                }
                finally
                {
                    Interlocked.Decrement(ref s_busy);
                }
            }
        }

        internal static void Report(Exception e)
        {
            EventHandler<Exception> handler = UnhandledException;
            if (handler != null)
                handler(null, e);
            else
                Console.Error.WriteLine("Unhandled exception on the main thread: " + e);
        }

        public static void Post(Action action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            EnsureStarted();
            Interlocked.Increment(ref s_busy);
            s_queue.Add(action);
        }

        public static void Invoke(Action action)
        {
            Invoke<object>(() =>
            {
                action();
                return null;
            });
        }

        public static T Invoke<T>(Func<T> func)
        {
            if (IsMainThread)
                return func();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try
                {
                    done.SetResult(func());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        public static Task<T> InvokeAsync<T>(Func<T> func)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try
                {
                    done.SetResult(func());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task;
        }

        public static Task<T> InvokeAsync<T>(Func<Task<T>> func)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(async () =>
            {
                try
                {
                    done.SetResult(await func());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task;
        }

        // Waits until the queue is empty (nothing posted is still waiting or running); false on timeout.
        public static bool WaitIdle(TimeSpan timeout)
        {
            EnsureStarted();
            DateTime end = DateTime.UtcNow + timeout;
            while (Volatile.Read(ref s_busy) > 0 && !(IsMainThread && Volatile.Read(ref s_busy) == 1))
            {
                if (DateTime.UtcNow > end)
                    return false;
                Thread.Sleep(5);
            }
            return true;
        }
    }
}
