// Stand-in for Xamarin.Forms (not served here): pages (Page, ContentPage, NavigationPage, FlyoutPage/MasterDetailPage), toolbar items, alerts.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public class Page : VisualElement, IElementConfiguration<Page>
    {
        // Size given to a page when it comes on screen (a phone, in dp).
        public static Size ScreenSize { get; set; } = new Size(411, 731);

        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page), null);
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(Page), null);
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(Page), false);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Page), default(Thickness));

        readonly ObservableCollection<ToolbarItem> _toolbarItems = new ObservableCollection<ToolbarItem>();
        readonly PlatformConfigurationRegistry<Page> _platformConfiguration;
        bool _hasAppeared;

        public Page()
        {
            _platformConfiguration = new PlatformConfigurationRegistry<Page>(this);
            _toolbarItems.CollectionChanged += (s, e) =>
            {
                foreach (ToolbarItem item in e.OldItems?.Cast<ToolbarItem>() ?? Enumerable.Empty<ToolbarItem>())
                    RemoveLogicalChild(item);
                foreach (ToolbarItem item in e.NewItems?.Cast<ToolbarItem>() ?? Enumerable.Empty<ToolbarItem>())
                    AddLogicalChild(item);
            };
        }

        public event EventHandler Appearing;
        public event EventHandler Disappearing;

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public IList<ToolbarItem> ToolbarItems => _toolbarItems;

        // True while the page is on screen (between Appearing and Disappearing).
        public bool HasAppeared => _hasAppeared;

        public IPlatformElementConfiguration<T, Page> On<T>() where T : IConfigPlatform => _platformConfiguration.On<T>();

        protected virtual void OnAppearing()
        {
        }

        protected virtual void OnDisappearing()
        {
        }

        /// <summary>
        /// This stub always returns false; in Xamarin.Forms the base method pops the modal stack
        /// when the page's parent is the Application and the page is not its MainPage, and returns
        /// true unless that pop is cancelled.
        /// </summary>
        protected virtual bool OnBackButtonPressed()
        {
            return false;
        }

        // Pages shown inside this one (navigation current page, flyout and detail).
        internal virtual IEnumerable<Page> VisibleChildPages => Enumerable.Empty<Page>();

        public void SendAppearing()
        {
            if (_hasAppeared)
                return;
            _hasAppeared = true;
            // Xamarin.Forms does not lay a page out when it appears. This stub does: a page with
            // no size yet (width or height below zero) is first laid out at 0, 0,
            // ScreenSize.Width, ScreenSize.Height, which is 411 by 731 unless ScreenSize is
            // changed.
            if (Width < 0 || Height < 0)
                Layout(new Rectangle(0, 0, ScreenSize.Width, ScreenSize.Height));
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
            foreach (Page child in VisibleChildPages.ToArray())
                child.SendAppearing();
            Application.Current?.OnPageAppearing(this);
        }

        public void SendDisappearing()
        {
            if (!_hasAppeared)
                return;
            _hasAppeared = false;
            foreach (Page child in VisibleChildPages.ToArray())
                child.SendDisappearing();
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
            Application.Current?.OnPageDisappearing(this);
        }

        public bool SendBackButtonPressed() => OnBackButtonPressed();

        public Task DisplayAlert(string title, string message, string cancel)
            => AlertHub.Open(new AlertRequest(this, title, message, null, cancel));

        public async Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            string answer = await AlertHub.Open(new AlertRequest(this, title, message, accept, cancel));
            return accept != null && answer == accept;
        }
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage), null,
            propertyChanged: (b, o, n) =>
            {
                var page = (ContentPage)b;
                page.RemoveLogicalChild((View)o);
                page.AddLogicalChild((View)n);
            });

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    public class MenuItem : Element
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(MenuItem), null);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(MenuItem), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(MenuItem), null);
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(MenuItem), null);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(MenuItem), true);

        public event EventHandler Clicked;

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }

        protected virtual void OnClicked() => Clicked?.Invoke(this, EventArgs.Empty);

        // A tap on the item: the command runs, then Clicked.
        public void Activate()
        {
            if (!IsEnabled)
                return;
            ICommand command = Command;
            if (command != null && command.CanExecute(CommandParameter))
                command.Execute(CommandParameter);
            OnClicked();
        }
    }

    public class ToolbarItem : MenuItem
    {
        public ToolbarItem()
        {
        }

        public ToolbarItemOrder Order { get; set; }
        public int Priority { get; set; }
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Page page)
        {
            Page = page ?? throw new ArgumentNullException(nameof(page));
        }

        public Page Page { get; }
    }

    public class NavigationPage : Page
    {
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty TitleViewProperty = BindableProperty.CreateAttached("TitleView", typeof(View), typeof(NavigationPage), null,
            propertyChanging: (b, o, n) => { if (o is View old && b is Page p) p.RemoveLogicalChildInternal(old); },
            propertyChanged: (b, o, n) => { if (n is View view && b is Page p) p.AddLogicalChildInternal(view); });
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(NavigationPage), Color.Default);
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(NavigationPage), Color.Default);
        static readonly BindablePropertyKey CurrentPagePropertyKey = BindableProperty.CreateReadOnly(nameof(CurrentPage), typeof(Page), typeof(NavigationPage), null);
        public static readonly BindableProperty CurrentPageProperty = CurrentPagePropertyKey.BindableProperty;

        readonly List<Page> _stack = new List<Page>();

        public NavigationPage()
        {
        }

        public NavigationPage(Page root)
        {
            if (root == null)
                throw new ArgumentNullException(nameof(root));
            _stack.Add(root);
            AddLogicalChild(root);
            SetValue(CurrentPagePropertyKey, root);
        }

        public event EventHandler<NavigationEventArgs> Pushed;
        public event EventHandler<NavigationEventArgs> Popped;

        public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
        public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }
        public Page CurrentPage => (Page)GetValue(CurrentPageProperty);
        public Page RootPage => _stack.FirstOrDefault();
        internal IReadOnlyList<Page> Stack => _stack.ToList();

        internal override IEnumerable<Page> VisibleChildPages => CurrentPage != null ? new[] { CurrentPage } : Enumerable.Empty<Page>();

        public static bool GetHasBackButton(Page page) => (bool)page.GetValue(HasBackButtonProperty);
        public static void SetHasBackButton(Page page, bool value) => page.SetValue(HasBackButtonProperty, value);
        public static bool GetHasNavigationBar(BindableObject page) => (bool)page.GetValue(HasNavigationBarProperty);
        public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);
        public static View GetTitleView(BindableObject bindable) => (View)bindable.GetValue(TitleViewProperty);
        public static void SetTitleView(BindableObject bindable, View value) => bindable.SetValue(TitleViewProperty, value);

        public Task PushAsync(Page page) => PushAsync(page, true);

        public Task PushAsync(Page page, bool animated)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            // This stub only rejects a page that is already in this stack, while Xamarin.Forms
            // throws this for any page that already has a parent. The animated flag is ignored,
            // and the task is already complete when it is returned, with the appearing events
            // already sent. Xamarin.Forms animates the transition when animated is true.
            if (_stack.Contains(page))
                throw new InvalidOperationException("Page must not already have a parent.");
            Page previous = CurrentPage;
            _stack.Add(page);
            AddLogicalChild(page);
            SetValue(CurrentPagePropertyKey, page);
            if (HasAppeared)
            {
                previous?.SendDisappearing();
                page.SendAppearing();
            }
            Pushed?.Invoke(this, new NavigationEventArgs(page));
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync() => PopAsync(true);

        public Task<Page> PopAsync(bool animated)
        {
            if (_stack.Count <= 1)
                return Task.FromResult<Page>(null);
            Page page = _stack[_stack.Count - 1];
            // As on the platforms, the page leaving disappears while it is still on top of the stack.
            if (HasAppeared)
                page.SendDisappearing();
            _stack.RemoveAt(_stack.Count - 1);
            SetValue(CurrentPagePropertyKey, _stack[_stack.Count - 1]);
            if (HasAppeared)
                CurrentPage.SendAppearing();
            RemoveLogicalChild(page);
            Popped?.Invoke(this, new NavigationEventArgs(page));
            return Task.FromResult(page);
        }

        public Task PopToRootAsync() => PopToRootAsync(true);

        /// <summary>
        /// This stub raises no PoppedToRoot event and raises no Popped event for the removed pages,
        /// whereas Xamarin.Forms raises PoppedToRoot when it pops to the root.
        /// </summary>
        public Task PopToRootAsync(bool animated)
        {
            if (_stack.Count <= 1)
                return Task.CompletedTask;
            Page previous = CurrentPage;
            Page[] removed = _stack.Skip(1).ToArray();
            _stack.RemoveRange(1, _stack.Count - 1);
            SetValue(CurrentPagePropertyKey, _stack[0]);
            if (HasAppeared)
            {
                previous.SendDisappearing();
                CurrentPage.SendAppearing();
            }
            foreach (Page page in removed)
                RemoveLogicalChild(page);
            return Task.CompletedTask;
        }

        internal void InsertPageBefore(Page page, Page before)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            int index = _stack.IndexOf(before);
            if (index < 0)
                throw new ArgumentException("before must be a child of the NavigationPage", nameof(before));
            if (_stack.Contains(page))
                throw new ArgumentException("Cannot insert page which is already in the navigation stack");
            _stack.Insert(index, page);
            AddLogicalChild(page);
        }

        internal void RemovePage(Page page)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            if (ReferenceEquals(page, CurrentPage) && ReferenceEquals(page, RootPage))
                throw new InvalidOperationException("Cannot remove root page when it is also the currently displayed page.");
            if (ReferenceEquals(page, CurrentPage))
            {
                PopAsync(false);
                return;
            }
            if (!_stack.Remove(page))
                throw new ArgumentException("Page to remove must be contained on this Navigation Page");
            RemoveLogicalChild(page);
        }

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage != null && CurrentPage.SendBackButtonPressed())
                return true;
            if (_stack.Count > 1)
            {
                PopAsync();
                return true;
            }
            return base.OnBackButtonPressed();
        }
    }

    public class FlyoutPage : Page
    {
        public static readonly BindableProperty IsPresentedProperty = BindableProperty.Create(nameof(IsPresented), typeof(bool), typeof(FlyoutPage), false, BindingMode.TwoWay);
        public static readonly BindableProperty FlyoutLayoutBehaviorProperty = BindableProperty.Create(nameof(FlyoutLayoutBehavior), typeof(FlyoutLayoutBehavior), typeof(FlyoutPage), FlyoutLayoutBehavior.Default);

        Page _flyout;
        Page _detail;

        public event EventHandler IsPresentedChanged;

        public Page Flyout
        {
            get => _flyout;
            set => SetChildPage(ref _flyout, value);
        }

        public Page Detail
        {
            get => _detail;
            set => SetChildPage(ref _detail, value);
        }

        public bool IsPresented
        {
            get => (bool)GetValue(IsPresentedProperty);
            set => SetValue(IsPresentedProperty, value);
        }

        public FlyoutLayoutBehavior FlyoutLayoutBehavior { get => (FlyoutLayoutBehavior)GetValue(FlyoutLayoutBehaviorProperty); set => SetValue(FlyoutLayoutBehaviorProperty, value); }

        internal override IEnumerable<Page> VisibleChildPages => new[] { _flyout, _detail }.Where(p => p != null);

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(IsPresented))
                IsPresentedChanged?.Invoke(this, EventArgs.Empty);
        }

        void SetChildPage(ref Page field, Page value, [System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            if (ReferenceEquals(field, value))
                return;
            if (value != null && value.RealParent != null && !ReferenceEquals(value.RealParent, this))
                throw new InvalidOperationException(name + " must not already have a parent.");
            Page old = field;
            OnPropertyChanging(name);
            field = value;
            if (old != null)
            {
                if (HasAppeared)
                    old.SendDisappearing();
                RemoveLogicalChild(old);
            }
            if (value != null)
            {
                AddLogicalChild(value);
                if (HasAppeared)
                    value.SendAppearing();
            }
            OnPropertyChanged(name);
        }

        protected override bool OnBackButtonPressed()
        {
            if (IsPresented && FlyoutLayoutBehavior != FlyoutLayoutBehavior.Split)
            {
                IsPresented = false;
                return true;
            }
            if (Detail != null && Detail.SendBackButtonPressed())
                return true;
            return base.OnBackButtonPressed();
        }
    }

    [Obsolete("MasterDetailPage is obsolete as of version 5.0.0. Please use FlyoutPage instead.")]
    public class MasterDetailPage : FlyoutPage
    {
        public Page Master
        {
            get => Flyout;
            set => Flyout = value;
        }

        public MasterBehavior MasterBehavior
        {
            get => (MasterBehavior)(int)FlyoutLayoutBehavior;
            set => FlyoutLayoutBehavior = (FlyoutLayoutBehavior)(int)value;
        }
    }
}
