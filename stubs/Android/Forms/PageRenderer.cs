// Stand-in for Xamarin.Android (not served here): Xamarin.Forms.Platform.Android's PageRenderer and ElementChangedEventArgs, the platform screen of a page; Platform creates the exported renderer of a page when the page is shown, as Xamarin.Forms.Platform.Android does.
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.Content;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
        }

        public TElement OldElement { get; }
    }

    public class PageRenderer
    {
        public PageRenderer(Context context)
        {
        }

        public Page Element { get; private set; }

        protected virtual void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
        }

        // A renderer is made for one page, so the element changes once, from none.
        internal void SetElement(Page page)
        {
            Element = page;
            OnElementChanged(new ElementChangedEventArgs<Page>(null, page));
        }
    }

    // Named by an alias in MainActivity; makes the pages' renderers.
    public class Platform
    {
        static readonly ConditionalWeakTable<Page, PageRenderer> s_renderers = new ConditionalWeakTable<Page, PageRenderer>();

        // The [assembly: ExportRenderer]s of the app's assemblies, read once when the first page is shown (as Xamarin.Forms registers them at start).
        static readonly Lazy<ExportRendererAttribute[]> s_exports = new Lazy<ExportRendererAttribute[]>(() => AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(a => a.GetCustomAttributes(typeof(ExportRendererAttribute), false).Cast<ExportRendererAttribute>()).ToArray());

        // A page's renderer, made once when the page is first shown: the exported renderer of its type.
        internal static void CreateRenderer(Page page, Context context)
        {
            if (s_renderers.TryGetValue(page, out _))
                return;
            ExportRendererAttribute export = s_exports.Value.FirstOrDefault(r => r.ElementType == page.GetType());
            if (export == null)
                return;
            var renderer = (PageRenderer)Activator.CreateInstance(export.RendererType, context);
            s_renderers.Add(page, renderer);
            renderer.SetElement(page);
        }
    }
}
