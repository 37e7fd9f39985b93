// Stand-in for Xamarin.Forms (not served here): what a person's touch and keyboard do, for the screen stand-in (tap, type, complete, pick), run on the main thread.
using System;
using System.Linq;

namespace Xamarin.Forms.Internals
{
    public static class UserInput
    {
        // False if the element or one of its parents is hidden or disabled (a person could not reach it).
        public static bool IsReachable(Element element)
        {
            for (Element e = element; e != null; e = e.Parent)
            {
                if (e is VisualElement visual && (!visual.IsVisible || !visual.IsEnabled))
                    return false;
                if (e is Cell cell && !cell.IsEnabled)
                    return false;
            }
            return true;
        }

        // A tap: buttons click, check boxes and switches flip, menu items activate; otherwise the nearest tap
        // gesture recognizers fire, else the list row or item holding the element is tapped. True if something took it.
        public static bool Tap(Element element, int taps = 1) => UIDispatcher.Invoke(() => TapCore(element, taps));

        static bool TapCore(Element element, int taps)
        {
            if (element == null || !IsReachable(element))
                return false;
            switch (element)
            {
                case Button button:
                    button.SendClicked();
                    return true;
                case ImageButton imageButton:
                    imageButton.SendClicked();
                    return true;
                case MenuItem menuItem:
                    menuItem.Activate();
                    return true;
                case CheckBox checkBox:
                    checkBox.IsChecked = !checkBox.IsChecked;
                    return true;
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    return true;
            }
            for (Element e = element; e != null; e = e.Parent)
            {
                var recognizers = (e is View view ? view.GestureRecognizers : e is GestureElement gesture ? gesture.GestureRecognizers : null)
                    ?.OfType<TapGestureRecognizer>().Where(r => r.NumberOfTapsRequired == taps).ToList();
                if (recognizers != null && recognizers.Count > 0)
                {
                    View sender = e as View ?? FindView(e);
                    foreach (TapGestureRecognizer recognizer in recognizers)
                        recognizer.SendTapped(sender);
                    return true;
                }
                if (e.Parent is IItemsHost host)
                {
                    int index = host.ItemElements.ToList().IndexOf(e);
                    if (index >= 0)
                    {
                        host.Pick(index);
                        return true;
                    }
                }
                if (e is Page)
                    break;
            }
            return false;
        }

        static View FindView(Element element)
        {
            for (Element e = element; e != null; e = e.Parent)
                if (e is View view)
                    return view;
            return null;
        }

        // Typing into an entry, editor or search bar: focus, then the text (cut to MaxLength). False if it cannot take text.
        public static bool Type(InputView input, string text) => UIDispatcher.Invoke(() =>
        {
            if (input == null || !IsReachable(input) || input.IsReadOnly)
                return false;
            input.Focus();
            text = text ?? "";
            if (text.Length > input.MaxLength)
                text = text.Substring(0, input.MaxLength);
            input.Text = text;
            return true;
        });

        // The return / search key on an entry, editor or search bar.
        public static bool Complete(InputView input) => UIDispatcher.Invoke(() =>
        {
            if (input == null || !IsReachable(input))
                return false;
            switch (input)
            {
                case Entry entry:
                    entry.SendCompleted();
                    break;
                case Editor editor:
                    editor.SendCompleted();
                    break;
                case SearchBar searchBar:
                    searchBar.OnSearchButtonPressed();
                    break;
            }
            input.Unfocus();
            return true;
        });

        // Picking item index of a list-like view (ListView, CollectionView, or any IItemsHost).
        public static bool Pick(IItemsHost host, int index) => UIDispatcher.Invoke(() =>
        {
            if (host == null || (host is Element element && !IsReachable(element)))
                return false;
            if (index < 0 || index >= host.Items.Count)
                return false;
            host.Pick(index);
            return true;
        });

        // The Android back key (see NavigationHelpers.SendBack).
        public static bool Back() => UIDispatcher.Invoke(() => NavigationHelpers.SendBack());
    }
}
