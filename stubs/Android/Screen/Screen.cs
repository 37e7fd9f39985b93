// Stand-in for Xamarin.Android (not served here): the screen and touch stand-in — prints the page on top as a person would read it and takes taps, typing and picks as commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ActivityThread = Android.App.ActivityThread;
using NotificationManager = Android.App.NotificationManager;
using SfBusyIndicator = Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator;
using SfButton = Syncfusion.XForms.Buttons.SfButton;
using SfChat = Syncfusion.XForms.Chat.SfChat;
using SfComboBox = Syncfusion.XForms.ComboBox.SfComboBox;
using SfExpander = Syncfusion.XForms.Expander.SfExpander;
using SfListView = Syncfusion.ListView.XForms.SfListView;
using SfPopupLayout = Syncfusion.XForms.PopupLayout.SfPopupLayout;
using SfRichTextEditor = Syncfusion.XForms.RichTextEditor.SfRichTextEditor;
using SfTabView = Syncfusion.XForms.TabView.SfTabView;
using ToggleButton = Syncfusion.XForms.Buttons.ToggleButton;

namespace Android
{
    // Started by FormsAppCompatActivity.LoadApplication. After each change (page shown, navigation, alert, bindings settled) it prints
    // the page on top when the printed text changed; Command runs one line of the command language (the launcher feeds it standard input).
    public sealed class Screen
    {
        // Layers, searched in this order by tap/type/pick: an open alert hides the page from touch.
        const int AlertLayer = 0, PopupLayer = 1, PageLayer = 2, ShadeLayer = 3;

        /// <summary>
        /// Unlike Android, which hit-tests a touch by where it lands on the drawn window, a command
        /// here reaches an element only through these delegates, matched by the element's name or
        /// text, and a null delegate means the element takes no touch of that kind.
        /// </summary>
        sealed class Target
        {
            public int Layer;
            public string Name;
            public string Text;
            public Func<bool> Tap;
            public Func<string, bool> Type;
            public Func<string, bool> Enter;
            public Func<int, bool> Pick;
        }

        static readonly object s_lock = new object();
        static Screen s_current;

        readonly object _printLock = new object();
        readonly AutoResetEvent _changed = new AutoResetEvent(false);
        List<Target> _targets = new List<Target>();
        List<SfPopupLayout> _openPopups = new List<SfPopupLayout>();
        string _text = "";
        Xamarin.Forms.Application _app;

        Screen()
        {
            Xamarin.Forms.Application.MainPageChanged += (s, e) => _changed.Set();
            AlertHub.Opened += (s, e) => _changed.Set();
            AlertHub.Closed += (s, e) => _changed.Set();
            NotificationManager.Changed += (s, e) => _changed.Set();
            new Thread(Loop) { IsBackground = true, Name = "Screen stand-in" }.Start();
        }

        // Where screens and echoes are printed (standard output; a test may set its own writer, or null for silence).
        public static TextWriter Output { get; set; } = Console.Out;

        // How long tap/type/pick look for an element that is not (yet) on screen, and how long `wait` waits.
        public static TimeSpan FindTimeout { get; set; } = TimeSpan.FromSeconds(3);
        public static TimeSpan WaitTimeout { get; set; } = TimeSpan.FromSeconds(15);

        public static Screen Current => s_current;

        // The application shown.
        public Xamarin.Forms.Application Application => _app;

        // The last printed screen (header line included).
        public string Text
        {
            get
            {
                lock (_printLock)
                    return _text;
            }
        }

        public static Screen Show(Xamarin.Forms.Application application)
        {
            lock (s_lock)
            {
                s_current ??= new Screen();
                s_current._app = application;
            }
            application.PageAppearing += (s, e) => s_current._changed.Set();
            application.PageDisappearing += (s, e) => s_current._changed.Set();
            s_current._changed.Set();
            return s_current;
        }

        // Reprints after each change, and every quarter second for bindings updated off the main thread.
        void Loop()
        {
            string lastError = null;
            while (true)
            {
                _changed.WaitOne(250);
                try
                {
                    if (UIDispatcher.WaitIdle(TimeSpan.FromSeconds(2)))
                        Refresh();
                }
                catch (Exception e) when (e.GetBaseException().Message != lastError)
                {
                    lastError = e.GetBaseException().Message;
                    Console.Error.WriteLine("(screen stand-in: cannot render the page: " + lastError + ")");
                }
                catch (Exception)
                {
                }
            }
        }

        // Renders the screen now and prints it if it changed (or if forced); returns it.
        public string Refresh(bool force = false)
        {
            (string text, List<Target> targets, List<SfPopupLayout> popups) = UIDispatcher.Invoke(() => new Frame(this).Build());
            lock (_printLock)
            {
                _targets = targets;
                _openPopups = popups;
                if (force || text != _text)
                {
                    _text = text;
                    Output?.Write(text);
                    Output?.Flush();
                }
            }
            return text;
        }

        // True once the screen shows this text (case-insensitive).
        public bool WaitFor(string text, TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            while (true)
            {
                UIDispatcher.WaitIdle(TimeSpan.FromSeconds(1));
                if (Refresh().IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                    return true;
                if (DateTime.UtcNow > end)
                    return false;
                Thread.Sleep(50);
            }
        }

        // Runs commands from a reader (standard input, a piped script) until `quit` or the end of input.
        public void Run(TextReader input)
        {
            Refresh();
            string line;
            while ((line = input.ReadLine()) != null)
                if (!Command(line))
                    return;
            UIDispatcher.WaitIdle(TimeSpan.FromSeconds(5));
            Refresh();
        }

        void Say(string line)
        {
            lock (_printLock)
            {
                Output?.WriteLine(line);
                Output?.Flush();
            }
        }

        // One command; false for `quit`. Unknown commands and elements print one line and change nothing.
        public bool Command(string line)
        {
            line = (line ?? "").Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                return true;
            Say("> " + line);
            int space = line.IndexOf(' ');
            string verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            try
            {
                if (!Execute(verb, rest))
                    return false;
                UIDispatcher.WaitIdle(TimeSpan.FromSeconds(10));
                Refresh();
            }
            catch (Exception e)
            {
                Say($"({verb} failed: {e.GetBaseException().Message})");
            }
            return true;
        }

        bool Execute(string verb, string rest)
        {
            switch (verb)
            {
                case "quit":
                case "exit":
                    return false;
                case "tap":
                    Tap(rest);
                    break;
                case "type":
                    TypeText(rest);
                    break;
                case "enter":
                    Enter(rest);
                    break;
                case "pick":
                    Pick(rest);
                    break;
                case "back":
                    Back();
                    break;
                case "answer":
                    if (!AlertHub.Answer(rest))
                        Say(AlertHub.Current == null ? "(no alert is open)" : $"(the alert has no button \"{rest}\")");
                    break;
                case "file":
                    string path = Path.GetFullPath(rest.Trim('"'));
                    AppDomain.CurrentDomain.SetData("torrerio.next-file", path);
                    Say(File.Exists(path) ? $"(the next camera, gallery or file pick returns {path})" : $"(no such file: {path}; the next pick returns it anyway)");
                    break;
                case "wait":
                    if (!WaitFor(rest, WaitTimeout))
                        Say($"(\"{rest}\" did not show within {WaitTimeout.TotalSeconds:0} s)");
                    break;
                case "sleep":
                    Thread.Sleep(int.TryParse(rest, out int ms) ? ms : 1000);
                    break;
                case "pause":
                    ActivityThread.Pause();
                    break;
                case "resume":
                    ActivityThread.Resume();
                    break;
                case "show":
                    UIDispatcher.WaitIdle(TimeSpan.FromSeconds(10));
                    Refresh(force: true);
                    break;
                case "help":
                    Say("commands: tap NAME|TEXT, type NAME|PLACEHOLDER TEXT, enter NAME, pick LIST INDEX, back, answer BUTTON, file PATH, wait TEXT, sleep MS, pause, resume, show, quit");
                    break;
                default:
                    Say($"(unknown command \"{verb}\"; try help)");
                    break;
            }
            return true;
        }

        // ---- finding what a command names ----

        // The first target the filter accepts whose name, text, or (last) text part matches; waits FindTimeout for it to show.
        Target Find(string key, Func<Target, bool> filter)
        {
            DateTime end = DateTime.UtcNow + FindTimeout;
            while (true)
            {
                List<Target> targets;
                lock (_printLock)
                    targets = _targets.Where(filter).OrderBy(t => t.Layer).ToList();
                Target found = targets.FirstOrDefault(t => Same(t.Name, key)) ?? targets.FirstOrDefault(t => Same(t.Text, key))
                    ?? targets.FirstOrDefault(t => t.Text != null && t.Text.IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0);
                if (found != null || DateTime.UtcNow > end)
                    return found;
                Thread.Sleep(100);
                UIDispatcher.WaitIdle(TimeSpan.FromSeconds(1));
                Refresh();
            }
        }

        static bool Same(string a, string b) => a != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

        void Tap(string key)
        {
            Target target = Find(key, t => t.Tap != null);
            if (target == null)
                Say($"(nothing to tap called \"{key}\")");
            else if (!target.Tap())
                Say($"(tapped \"{key}\": nothing happens)");
        }

        // `type NAME TEXT`: NAME may hold spaces (a placeholder) or be quoted; the longest leading words that name a field win.
        void TypeText(string rest)
        {
            (Target target, string text) = SplitTarget(rest, t => t.Type != null);
            if (target == null)
                Say($"(nothing to type into called \"{rest}\")");
            else if (!target.Type(text))
                Say("(that field takes no typing)");
        }

        void Enter(string key)
        {
            Target target = Find(key, t => t.Enter != null);
            if (target == null)
                Say($"(nothing to press enter in called \"{key}\")");
            else
                target.Enter(key);
        }

        void Pick(string rest)
        {
            int space = rest.LastIndexOf(' ');
            if (space < 0 || !int.TryParse(rest.Substring(space + 1), out int index))
            {
                Say("(pick LIST INDEX: the index is a number, 0 for the first item)");
                return;
            }
            string key = rest.Substring(0, space).Trim().Trim('"');
            Target target = Find(key, t => t.Pick != null);
            if (target == null)
                Say($"(no list called \"{key}\")");
            else if (!target.Pick(index))
                Say($"(\"{key}\" has no item {index})");
        }

        (Target, string) SplitTarget(string rest, Func<Target, bool> filter)
        {
            if (rest.StartsWith("\""))
            {
                int close = rest.IndexOf('"', 1);
                if (close > 0)
                    return (Find(rest.Substring(1, close - 1), filter), rest.Substring(close + 1).TrimStart());
            }
            List<Target> targets;
            lock (_printLock)
                targets = _targets.Where(filter).OrderBy(t => t.Layer).ToList();
            string[] words = rest.Split(' ');
            for (int n = words.Length; n >= 1; n--)
            {
                string key = string.Join(" ", words.Take(n));
                Target exact = targets.FirstOrDefault(t => Same(t.Name, key)) ?? targets.FirstOrDefault(t => Same(t.Text, key));
                if (exact != null)
                    return (exact, string.Join(" ", words.Skip(n)));
            }
            int space = rest.IndexOf(' ');
            string first = space < 0 ? rest : rest.Substring(0, space);
            return (Find(first, filter), space < 0 ? "" : rest.Substring(space + 1));
        }

        void Back()
        {
            if (AlertHub.Current != null)
            {
                AlertHub.Answer(null);
                return;
            }
            SfPopupLayout popup;
            lock (_printLock)
                popup = _openPopups.LastOrDefault(p => p.ClosePopupOnBackButtonPressed);
            if (popup != null)
            {
                UIDispatcher.Invoke(() => popup.Dismiss());
                return;
            }
            // On Android, back with no alert, popup or page left to pop would finish the activity.
            // Here nothing closes and the process keeps reading commands.
            if (!UserInput.Back())
                Say("(back: the app would close; it stays open here)");
        }

        // ---- rendering (on the main thread) ----

        sealed class Frame
        {
            readonly Screen _screen;
            readonly List<(int Depth, string Text)> _lines = new List<(int, string)>();
            readonly List<Target> _targets = new List<Target>();
            readonly List<SfPopupLayout> _popups = new List<SfPopupLayout>();
            int _layer = PageLayer;

            public Frame(Screen screen)
            {
                _screen = screen;
            }

            public (string, List<Target>, List<SfPopupLayout>) Build()
            {
                Page page = NavigationHelpers.GetVisiblePage(_screen._app);
                string title = page == null ? "(no page)" : string.IsNullOrWhiteSpace(page.Title) ? page.GetType().Name : page.Title;
                if (page != null)
                    WalkPage(page);
                AlertRequest alert = AlertHub.Current;
                if (alert != null)
                {
                    _targets.RemoveAll(t => t.Layer <= PageLayer);
                    _layer = AlertLayer;
                    Line(0, "## Alert: " + (alert.Title ?? ""));
                    if (!string.IsNullOrWhiteSpace(alert.Message))
                        Line(1, alert.Message);
                    foreach (string button in alert.Buttons)
                        Add(new Target { Text = button, Tap = () => AlertHub.Answer(button) });
                    Line(1, string.Join(" ", alert.Buttons.Select(AsButton)));
                }
                _layer = ShadeLayer;
                foreach ((int id, Android.App.Notification n) in NotificationManager.Posted)
                {
                    Line(0, "## Notification: " + string.Join(" - ", new[] { n.ContentTitle, n.ContentText }.Where(s => !string.IsNullOrEmpty(s))));
                    foreach (Android.App.Notification.Action action in n.Actions)
                        Add(new Target { Text = action.Title, Tap = () => Deliver(action.Intent) });
                    if (n.Actions.Count > 0)
                        Line(1, string.Join(" ", n.Actions.Select(a => AsButton(a.Title))));
                }
                var text = new StringBuilder();
                text.Append("--- ").Append(title).Append(" ---\n");
                foreach ((int depth, string line) in _lines)
                    text.Append(' ', 2 + 2 * depth).Append(line.Replace("\r", "").Replace("\n", " / ")).Append('\n');
                return (text.ToString(), _targets, _popups);
            }

            static bool Deliver(Android.App.PendingIntent intent)
            {
                intent.Send();
                return true;
            }

            static string AsButton(string text) => "( " + text + " )";

            // A chat photo by its file name (a blob's name without the access signature).
            static string PhotoName(ImageSource source) => source is UriImageSource uri ? Path.GetFileName(uri.Uri?.AbsolutePath)
                : source is FileImageSource file ? Path.GetFileName(file.File) : source?.ToString();

            // An icon-font glyph (private use area) is shown by the name of the app resource that holds it (e.g. "BriefIcon").
            static string Shown(string text)
            {
                if (text == null || !text.Any(c => c >= '\uE000' && c <= '\uF8FF'))
                    return text;
                var names = new Dictionary<string, string>();
                void Collect(ResourceDictionary resources)
                {
                    foreach (ResourceDictionary merged in resources.MergedDictionaries)
                        Collect(merged);
                    foreach (KeyValuePair<string, object> pair in resources)
                        if (pair.Value is string glyph && glyph.Length == 1)
                            names.TryAdd(glyph, pair.Key);
                }
                if (Xamarin.Forms.Application.Current?.Resources != null)
                    Collect(Xamarin.Forms.Application.Current.Resources);
                return string.Concat(text.Select(c => c >= '\uE000' && c <= '\uF8FF' ? (names.TryGetValue(c.ToString(), out string name) ? name : "icon") : c.ToString()));
            }

            void Line(int depth, string text) => _lines.Add((depth, text));

            void Add(Target target)
            {
                target.Layer = _layer;
                _targets.Add(target);
            }

            void WalkPage(Page page)
            {
                var tools = new List<string>();
                for (Element e = page.Parent; e != null; e = e.Parent)
                {
                    if (e is FlyoutPage flyout && !flyout.IsPresented && flyout.Flyout != null)
                    {
                        tools.Add(AsButton("menu"));
                        Add(new Target { Name = "menu", Text = "menu", Tap = () => UIDispatcher.Invoke(() => flyout.IsPresented = true) });
                        break;
                    }
                }
                foreach (ToolbarItem item in page.ToolbarItems)
                {
                    string text = item.Text ?? item.StyleId ?? "tool";
                    tools.Add(AsButton(text));
                    Add(new Target { Name = item.StyleId, Text = item.Text, Tap = () => UIDispatcher.Invoke(() => { item.Activate(); return item.IsEnabled; }) });
                }
                if (tools.Count > 0)
                    Line(0, "Toolbar: " + string.Join(" ", tools));
                foreach (Element child in page.LogicalChildren)
                    if (!(child is ToolbarItem))
                        Walk(child, 0, null);
                // A popup that the hidden menu opened shows over the window all the same.
                for (Element e = page.Parent; e != null; e = e.Parent)
                    if (e is FlyoutPage menuHost && !menuHost.IsPresented && menuHost.Flyout is ContentPage { Content: SfPopupLayout menuPopup })
                        WalkPopup(menuPopup, 0, menuPopup.StyleId);
            }

            // A tap on an element: what Xamarin.Forms does with it, else the list item holding it.
            static Func<bool> TapOf(Element element, Func<bool> itemTap) => () => UserInput.Tap(element) || (itemTap?.Invoke() ?? false);

            void WalkPopup(SfPopupLayout popupLayout, int depth, string name)
            {
                if (popupLayout.IsOpen && popupLayout.PopupView != null)
                {
                    _popups.Add(popupLayout);
                    int layer = _layer;
                    _layer = PopupLayer;
                    Line(depth, "## Popup" + (name != null ? ": " + name : ""));
                    foreach (Element child in popupLayout.PopupView.LogicalChildren)
                        Walk(child, depth + 1, null);
                    _layer = layer;
                }
            }

            static bool Tappable(Element element, Func<bool> itemTap)
            {
                if (itemTap != null)
                    return true;
                for (Element e = element; e != null && !(e is Page); e = e.Parent)
                {
                    if ((e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any()) || e.Parent is IItemsHost)
                        return true;
                }
                return false;
            }

            static string Field(string label, string value, bool password)
            {
                string shown = string.IsNullOrEmpty(value) ? "          " : password ? new string('*', value.Length) : value;
                return $"{label}: [{shown}]";
            }

            void Walk(Element e, int depth, Func<bool> itemTap)
            {
                if (e == null || (e is VisualElement visual && !visual.IsVisible))
                    return;
                string name = e.StyleId;
                switch (e)
                {
                    case Label label:
                        string text = Shown(label.FormattedText?.ToString() ?? label.Text);
                        if (string.IsNullOrWhiteSpace(text))
                            return;
                        Line(depth, text);
                        Add(new Target { Name = name, Text = text, Tap = Tappable(label, itemTap) ? TapOf(label, itemTap) : null });
                        return;
                    case Button button:
                        Line(depth, AsButton(Shown(button.Text) ?? name ?? "button") + (button.IsEnabled ? "" : " (disabled)"));
                        Add(new Target { Name = name, Text = Shown(button.Text), Tap = TapOf(button, itemTap) });
                        return;
                    case ImageButton imageButton:
                        Line(depth, AsButton(name ?? "image button") + (imageButton.IsEnabled ? "" : " (disabled)"));
                        Add(new Target { Name = name, Tap = TapOf(imageButton, itemTap) });
                        return;
                    case SfButton sfButton:
                        Line(depth, AsButton(sfButton.Text ?? name ?? "button") + (sfButton.IsEnabled ? "" : " (disabled)"));
                        Add(new Target { Name = name, Text = sfButton.Text, Tap = () => UIDispatcher.Invoke(() => { sfButton.SendClicked(); return sfButton.IsEnabled; }) });
                        return;
                    case ToggleButton toggle:
                        Line(depth, (toggle.IsChecked == true ? "[x] " : "[ ] ") + (string.IsNullOrEmpty(toggle.Text) ? name : toggle.Text));
                        Add(new Target { Name = name, Text = toggle.Text, Tap = () => UIDispatcher.Invoke(() => { toggle.IsChecked = toggle.IsChecked != true; return true; }) });
                        return;
                    case InputView input:
                        string fieldLabel = input.Placeholder ?? name ?? input.GetType().Name.ToLowerInvariant();
                        Line(depth, Field(fieldLabel, input.Text, input is Entry entry && entry.IsPassword) + (input.IsEnabled && !input.IsReadOnly ? "" : " (read only)"));
                        Add(new Target
                        {
                            Name = name, Text = input.Placeholder, Tap = () => UIDispatcher.Invoke(() => input.Focus()),
                            Type = s => UserInput.Type(input, s), Enter = s => UserInput.Complete(input),
                        });
                        return;
                    case SfRichTextEditor rich:
                        Line(depth, Field(string.IsNullOrEmpty(rich.PlaceHolder) ? name ?? "editor" : rich.PlaceHolder, rich.Text, false));
                        // On a device, keys typed into a rich text editor go in at the cursor.
                        // Here the editor's whole Text is replaced with the typed string, and the
                        // result reports only whether the editor is enabled.
                        Add(new Target { Name = name, Text = rich.PlaceHolder, Type = s => UIDispatcher.Invoke(() => { rich.Text = s; return rich.IsEnabled; }) });
                        return;
                    case Switch toggleSwitch:
                        Line(depth, $"{name ?? "switch"}: <{(toggleSwitch.IsToggled ? "on" : "off")}>");
                        Add(new Target { Name = name, Text = name ?? "switch", Tap = TapOf(toggleSwitch, null) });
                        return;
                    case CheckBox checkBox:
                        Line(depth, (checkBox.IsChecked ? "[x] " : "[ ] ") + name);
                        Add(new Target { Name = name, Text = name, Tap = TapOf(checkBox, null) });
                        return;
                    case ActivityIndicator indicator:
                        if (indicator.IsRunning)
                            Line(depth, "(working...)");
                        return;
                    case SfBusyIndicator busy:
                        if (busy.IsBusy)
                            Line(depth, "(working...)");
                        return;
                    case IItemsHost host:
                        WalkItems(e, host.ItemElements, depth, name, "list", i => UserInput.Pick(host, i), i => host.Items.Count > i ? host.Items[i] : null);
                        return;
                    case SfListView listView:
                        WalkItems(e, listView.ItemViews.Cast<Element>().ToList(), depth, name, "list", i =>
                        {
                            if (i < 0 || i >= listView.ItemViews.Count)
                                return false;
                            UIDispatcher.Invoke(() => listView.TapItemAt(i));
                            return true;
                        }, i => listView.ItemViews[i].BindingContext);
                        return;
                    case SfComboBox combo:
                        IReadOnlyList<string> options = combo.ItemTexts;
                        string choices = options.Count == 0 ? "" : "  (" + string.Join(" | ", options.Take(12).Select((o, i) => $"{i} {o}")) + (options.Count > 12 ? " | ..." : "") + ")";
                        Line(depth, $"{name ?? "choose"}: [{(string.IsNullOrEmpty(combo.Text) ? "          " : combo.Text)} v]{choices}");
                        Add(new Target
                        {
                            Name = name, Text = "combo",
                            Pick = i => i >= 0 && i < options.Count && UIDispatcher.Invoke(() => { combo.Pick(i); return true; }),
                            Type = s => UIDispatcher.Invoke(() => { combo.Text = s; return true; }),
                        });
                        return;
                    case SfTabView tabs:
                        var titles = new List<string>();
                        for (int i = 0; i < tabs.Items.Count; i++)
                        {
                            int index = i;
                            string title = Shown(tabs.Items[i].Title) ?? tabs.Items[i].StyleId ?? $"tab {i}";
                            if (!tabs.Items[i].IsVisible)
                                continue;
                            titles.Add(i == tabs.SelectedIndex ? $"<{title}>" : title);
                            Add(new Target { Name = tabs.Items[i].StyleId, Text = title, Tap = () => UIDispatcher.Invoke(() => { tabs.SelectedIndex = index; return true; }) });
                        }
                        Add(new Target { Name = name, Text = "tabs", Pick = i => i >= 0 && i < tabs.Items.Count && UIDispatcher.Invoke(() => { tabs.SelectedIndex = i; return true; }) });
                        Line(depth, "Tabs: " + string.Join(" | ", titles));
                        if (tabs.SelectedIndex >= 0 && tabs.SelectedIndex < tabs.Items.Count)
                            Walk(tabs.Items[tabs.SelectedIndex].Content, depth + 1, itemTap);
                        Walk(tabs.CenterButtonView, depth, itemTap);
                        return;
                    case SfPopupLayout popupLayout:
                        Walk(popupLayout.Content, depth, itemTap);
                        WalkPopup(popupLayout, depth, name);
                        return;
                    case Syncfusion.XForms.PopupLayout.PopupView:
                        return;
                    case SfChat chat:
                        foreach (object message in (chat.Messages as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>())
                        {
                            if (message is Syncfusion.XForms.Chat.IImageMessage imageMessage)
                                Line(depth, $"{imageMessage.Author?.Name ?? "?"}: (photo {PhotoName(imageMessage.Source)}) {imageMessage.Text}".TrimEnd());
                            else if (message is Syncfusion.XForms.Chat.ITextMessage textMessage)
                                Line(depth, $"{textMessage.Author?.Name ?? "?"}: {textMessage.Text}");
                        }
                        Line(depth, Field(name ?? "message", null, false));
                        Add(new Target { Name = name, Text = "message", Type = s => UIDispatcher.Invoke(() => { chat.Send(s); return true; }) });
                        return;
                    case Syncfusion.XForms.BadgeView.SfBadgeView badge:
                        Walk(badge.Content, depth, itemTap);
                        if (!string.IsNullOrEmpty(badge.BadgeText))
                            Line(depth, "badge: " + badge.BadgeText);
                        return;
                    case SfExpander expander:
                        int before = _targets.Count;
                        Walk(expander.Header, depth, itemTap);
                        Func<bool> toggleExpander = () => UIDispatcher.Invoke(() => { expander.IsExpanded = !expander.IsExpanded; return true; });
                        foreach (Target header in _targets.Skip(before).Where(t => t.Tap == null))
                            header.Tap = toggleExpander;
                        if (name != null)
                            Add(new Target { Name = name, Tap = toggleExpander });
                        if (expander.IsExpanded)
                            Walk(expander.Content, depth + 1, itemTap);
                        return;
                    case Syncfusion.SfMaps.XForms.ImageryLayer mapLayer:
                        // The map as a person reads it: each marker's label (else its icon) where it stands, and the outlined areas.
                        Line(depth, $"Map centred on {mapLayer.GeoCoordinates.X}, {mapLayer.GeoCoordinates.Y}");
                        foreach ((Syncfusion.SfMaps.XForms.MapMarker marker, View markerView) in mapLayer.MarkerViews)
                        {
                            int firstLine = _lines.Count;
                            Walk(markerView, depth + 1, itemTap);
                            string at = $" @ {marker.Latitude}, {marker.Longitude}";
                            if (_lines.Count == firstLine)
                                Line(depth + 1, "(" + (ImageOf(markerView) ?? "marker") + ")" + at);
                            else
                                _lines[firstLine] = (_lines[firstLine].Depth, _lines[firstLine].Text + at);
                        }
                        foreach (Syncfusion.SfMaps.XForms.ShapeFileLayer area in mapLayer.LogicalChildren.OfType<Syncfusion.SfMaps.XForms.ShapeFileLayer>())
                            Line(depth + 1, $"area outline of {area.Points.Count} points");
                        return;
                }
                // An image with a tap gesture (an icon button): shown and tapped as a button named by its image file.
                if (e is View icon && !e.LogicalChildren.Any() && icon.GestureRecognizers.OfType<TapGestureRecognizer>().Any() && ImageOf(e) is string iconName)
                {
                    Line(depth, AsButton(name ?? iconName));
                    Add(new Target { Name = name, Text = name ?? iconName, Tap = TapOf(e, itemTap) });
                    return;
                }
                foreach (Element child in e.LogicalChildren)
                    Walk(child, depth, itemTap);
            }

            // The file name (without extension) of the image an element or its first imaged child shows.
            static string ImageOf(Element e) =>
                e.GetType().GetProperty("Source")?.GetValue(e) is FileImageSource file && !file.IsEmpty
                    ? Path.GetFileNameWithoutExtension(file.File)
                    : e.GetType().GetProperty("Source")?.GetValue(e) is ImageSource glyph && glyph.GetType().Name == "IconSource"
                    ? glyph.ToString().Replace("Icon: ", "")
                    : e.GetType().GetProperty("Source")?.GetValue(e) is UriImageSource picture && !picture.IsEmpty
                    ? Path.GetFileNameWithoutExtension(picture.Uri.AbsolutePath)
                    : e.LogicalChildren.Select(ImageOf).FirstOrDefault(f => f != null);

            // Items as "[i] first line" with the rest of the item indented under it; a tap anywhere in an item taps the item.
            void WalkItems(Element list, IReadOnlyList<Element> items, int depth, string name, string kind, Func<int, bool> pick, Func<int, object> itemAt)
            {
                foreach (Element child in list.LogicalChildren.Where(c => !items.Contains(c)))
                    Walk(child, depth, null);
                Add(new Target { Name = name, Text = kind, Pick = pick });
                for (int i = 0; i < items.Count; i++)
                {
                    int index = i;
                    // an item whose own view takes taps (a tap gesture on the template's root) handles the tap itself
                    Func<bool> tap = () => (items[index] is View root && root.GestureRecognizers.OfType<TapGestureRecognizer>().Any() && UserInput.Tap(root)) || pick(index);
                    int first = _lines.Count;
                    int firstTarget = _targets.Count;
                    Walk(items[i], depth + 1, tap);
                    string summary = string.Join(" ", _lines.Skip(first).Select(l => l.Text));
                    if (_lines.Count == first)
                    {
                        summary = itemAt(i)?.ToString() ?? "";
                        _lines.Add((depth + 1, summary));
                    }
                    _lines[first] = (depth, $"[{i}] {_lines[first].Text}");
                    Add(new Target { Name = items[i].StyleId, Text = summary, Tap = tap });
                    // The whole item first, so `tap TEXT` with an item's words picks the item rather than one of its labels.
                    Target whole = _targets[_targets.Count - 1];
                    _targets.RemoveAt(_targets.Count - 1);
                    _targets.Insert(firstTarget, whole);
                }
            }
        }
    }
}
