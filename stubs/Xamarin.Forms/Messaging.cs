// Stand-in for Xamarin.Forms (not served here): MessagingCenter (subscriptions keyed by message, sender type and argument type).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    public class MessagingCenter
    {
        sealed class Subscription
        {
            /// <summary>
            /// The subscriber is held by a strong reference until it unsubscribes, so the
            /// subscriber stays alive. Xamarin.Forms holds it through a WeakReference, so a
            /// collected subscriber stops getting messages.
            /// </summary>
            public object Subscriber;
            public Func<object, object, bool> Filter;
            public Action<object, object> Callback;
        }

        static readonly Dictionary<(string, Type, Type), List<Subscription>> s_subscriptions = new Dictionary<(string, Type, Type), List<Subscription>>();

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
        {
            if (sender == null)
                throw new ArgumentNullException(nameof(sender));
            InnerSend(message, typeof(TSender), typeof(TArgs), sender, args);
        }

        public static void Send<TSender>(TSender sender, string message) where TSender : class
        {
            if (sender == null)
                throw new ArgumentNullException(nameof(sender));
            InnerSend(message, typeof(TSender), null, sender, null);
        }

        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class
        {
            if (subscriber == null)
                throw new ArgumentNullException(nameof(subscriber));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));
            InnerSubscribe(subscriber, message, typeof(TSender), typeof(TArgs),
                (sender, args) => callback((TSender)sender, (TArgs)args),
                (sender, args) => source == null || ReferenceEquals(sender, source));
        }

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class
        {
            if (subscriber == null)
                throw new ArgumentNullException(nameof(subscriber));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));
            InnerSubscribe(subscriber, message, typeof(TSender), null,
                (sender, args) => callback((TSender)sender),
                (sender, args) => source == null || ReferenceEquals(sender, source));
        }

        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class => InnerUnsubscribe(message, typeof(TSender), typeof(TArgs), subscriber);

        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class => InnerUnsubscribe(message, typeof(TSender), null, subscriber);

        static void InnerSend(string message, Type senderType, Type argType, object sender, object args)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            Subscription[] targets;
            lock (s_subscriptions)
            {
                if (!s_subscriptions.TryGetValue((message, senderType, argType), out List<Subscription> list))
                    return;
                targets = list.ToArray();
            }
            foreach (Subscription subscription in targets)
            {
                // A callback may unsubscribe others while we deliver.
                bool stillThere;
                lock (s_subscriptions)
                    stillThere = s_subscriptions.TryGetValue((message, senderType, argType), out List<Subscription> list) && list.Contains(subscription);
                if (stillThere && subscription.Filter(sender, args))
                    subscription.Callback(sender, args);
            }
        }

        static void InnerSubscribe(object subscriber, string message, Type senderType, Type argType, Action<object, object> callback, Func<object, object, bool> filter)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            lock (s_subscriptions)
            {
                var key = (message, senderType, argType);
                if (!s_subscriptions.TryGetValue(key, out List<Subscription> list))
                    s_subscriptions[key] = list = new List<Subscription>();
                list.Add(new Subscription { Subscriber = subscriber, Callback = callback, Filter = filter });
            }
        }

        static void InnerUnsubscribe(string message, Type senderType, Type argType, object subscriber)
        {
            if (subscriber == null)
                throw new ArgumentNullException(nameof(subscriber));
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            lock (s_subscriptions)
            {
                var key = (message, senderType, argType);
                if (!s_subscriptions.TryGetValue(key, out List<Subscription> list))
                    return;
                list.RemoveAll(s => ReferenceEquals(s.Subscriber, subscriber));
                if (list.Count == 0)
                    s_subscriptions.Remove(key);
            }
        }
    }
}
