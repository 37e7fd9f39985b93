// Stand-in for Xamarin.Forms (not served here): INavigation and the proxy each element uses (the nearest NavigationPage, modals on the application).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public interface INavigation
    {
        IReadOnlyList<Page> ModalStack { get; }
        IReadOnlyList<Page> NavigationStack { get; }
        void InsertPageBefore(Page page, Page before);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task<Page> PopModalAsync();
        Task<Page> PopModalAsync(bool animated);
        Task PopToRootAsync();
        Task PopToRootAsync(bool animated);
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
        void RemovePage(Page page);
    }
}

namespace Xamarin.Forms.Internals
{
    // Push and pop go to the nearest NavigationPage at or above the element; modal calls go to the application.
    // Without a NavigationPage (as on Android) the stack is the page shown at that level and PushAsync throws.
    public class NavigationProxy : INavigation
    {
        readonly NavigableElement _owner;

        // The NavigationPage the element was last in: as Xamarin.Forms keeps NavigationProxy.Inner, a popped page's Navigation still reaches it.
        NavigationPage _navigationPage;

        public NavigationProxy(NavigableElement owner)
        {
            _owner = owner;
        }

        NavigationPage FindNavigationPage()
        {
            for (Element e = _owner; e != null; e = e.Parent)
                if (e is NavigationPage navigationPage)
                    return _navigationPage = navigationPage;
            return _navigationPage;
        }

        static Application App => Application.Current ?? throw new InvalidOperationException("No Application");

        Page LevelRoot()
        {
            Page top = null;
            for (Element e = _owner; e != null; e = e.Parent)
                if (e is Page page)
                    top = page;
            return top;
        }

        public IReadOnlyList<Page> ModalStack => Application.Current?.ModalPages ?? new List<Page>();

        public IReadOnlyList<Page> NavigationStack
        {
            get
            {
                NavigationPage navigationPage = FindNavigationPage();
                if (navigationPage != null)
                    return navigationPage.Stack;
                Page root = LevelRoot();
                return root != null ? new List<Page> { root } : new List<Page>();
            }
        }

        NavigationPage Required()
        {
            return FindNavigationPage() ?? throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
        }

        public void InsertPageBefore(Page page, Page before) => Required().InsertPageBefore(page, before);
        public Task<Page> PopAsync() => PopAsync(true);
        public Task<Page> PopAsync(bool animated) => Required().PopAsync(animated);
        public Task PopToRootAsync() => PopToRootAsync(true);
        public Task PopToRootAsync(bool animated) => Required().PopToRootAsync(animated);
        public Task PushAsync(Page page) => PushAsync(page, true);
        public Task PushAsync(Page page, bool animated) => Required().PushAsync(page, animated);
        public void RemovePage(Page page) => Required().RemovePage(page);
        public Task<Page> PopModalAsync() => PopModalAsync(true);
        public Task<Page> PopModalAsync(bool animated) => App.PopModal();
        public Task PushModalAsync(Page page) => PushModalAsync(page, true);
        public Task PushModalAsync(Page page, bool animated) => App.PushModal(page);
    }

    public static class NavigationHelpers
    {
        // The page a person sees: the top modal, else the main page, followed down through navigation pages and flyouts.
        public static Page GetVisiblePage(Application app = null)
        {
            app = app ?? Application.Current;
            if (app == null)
                return null;
            Page page = app.ModalPages.LastOrDefault() ?? app.MainPage;
            while (true)
            {
                if (page is NavigationPage navigationPage && navigationPage.CurrentPage != null)
                    page = navigationPage.CurrentPage;
                else if (page is FlyoutPage flyoutPage)
                    page = flyoutPage.IsPresented && flyoutPage.Flyout != null ? flyoutPage.Flyout : flyoutPage.Detail ?? flyoutPage.Flyout;
                else
                    return page;
                if (page == null)
                    return null;
            }
        }

        // The Android back key: the top modal or the main page handles it, else a modal is closed. False: the app would close.
        public static bool SendBack(Application app = null)
        {
            app = app ?? Application.Current;
            if (app == null)
                return false;
            Page modal = app.ModalPages.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                    app.PopModal();
                return true;
            }
            return app.MainPage != null && app.MainPage.SendBackButtonPressed();
        }
    }
}
