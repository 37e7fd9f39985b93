// Stand-in for Xamarin.Forms (not served here): where DisplayAlert waits for an answer from the screen stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms.Internals
{
    public sealed class AlertRequest
    {
        readonly TaskCompletionSource<string> _completion = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);

        internal AlertRequest(Page page, string title, string message, string accept, string cancel)
        {
            Page = page;
            Title = title;
            Message = message;
            Accept = accept;
            Cancel = cancel;
            var all = new List<string>();
            if (accept != null)
                all.Add(accept);
            if (cancel != null)
                all.Add(cancel);
            Buttons = all;
        }

        public Page Page { get; }
        public string Title { get; }
        public string Message { get; }
        public string Accept { get; }
        public string Cancel { get; }

        // Every button in the order shown.
        public IReadOnlyList<string> Buttons { get; }
        public bool IsAnswered => _completion.Task.IsCompleted;
        public string Answer { get; private set; }
        internal Task<string> Task => _completion.Task;

        // Presses the button with this text (case-insensitive); null dismisses it like the back key (the cancel answer).
        public bool TryAnswer(string button)
        {
            if (IsAnswered)
                return false;
            string chosen = button == null ? Cancel : Buttons.FirstOrDefault(b => string.Equals(b, button, StringComparison.OrdinalIgnoreCase));
            if (button != null && chosen == null)
                return false;
            Answer = chosen;
            AlertHub.Close(this);
            _completion.TrySetResult(chosen);
            return true;
        }
    }

    public static class AlertHub
    {
        static readonly List<AlertRequest> s_pending = new List<AlertRequest>();

        // Raised when an alert opens; without a listener it is answered at once with its cancel (else first) button.
        public static event EventHandler<AlertRequest> Opened;
        public static event EventHandler<AlertRequest> Closed;

        public static IReadOnlyList<AlertRequest> Pending
        {
            get
            {
                lock (s_pending)
                    return s_pending.ToList();
            }
        }

        // The alert on top (the last opened that is still waiting).
        public static AlertRequest Current
        {
            get
            {
                lock (s_pending)
                    return s_pending.LastOrDefault();
            }
        }

        public static bool Answer(string button) => Current?.TryAnswer(button) ?? false;

        internal static Task<string> Open(AlertRequest request)
        {
            EventHandler<AlertRequest> opened = Opened;
            if (opened == null)
            {
                string answer = request.Cancel ?? request.Buttons.FirstOrDefault();
                lock (s_pending)
                    s_pending.Add(request);
                request.TryAnswer(answer);
                return request.Task;
            }
            lock (s_pending)
                s_pending.Add(request);
            opened(null, request);
            return request.Task;
        }

        internal static void Close(AlertRequest request)
        {
            lock (s_pending)
                s_pending.Remove(request);
            Closed?.Invoke(null, request);
        }
    }
}
