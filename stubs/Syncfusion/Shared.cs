// Stand-in for Syncfusion Xamarin controls (not served here): helpers the controls share (templated content, property paths, namespaces only imported).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion
{
    internal static class Bindable
    {
        // BindableProperty.Create with the owner's type in the callbacks.
        public static BindableProperty Property<TOwner>(string name, Type type, object defaultValue = null, Action<TOwner, object, object> changed = null,
            BindingMode mode = BindingMode.OneWay) where TOwner : BindableObject
            => BindableProperty.Create(name, type, typeof(TOwner), defaultValue, mode,
                propertyChanged: changed == null ? null : (BindableProperty.BindingPropertyChangedDelegate)((b, o, n) => changed((TOwner)b, o, n)));
    }

    internal static class SfTemplates
    {
        // Content for one item: a selector picks the template; a ViewCell gives its View.
        public static View Create(DataTemplate template, object item, BindableObject container)
        {
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(item, container);
            object content = template?.CreateContent();
            if (content is ViewCell cell)
            {
                View view = cell.View;
                cell.View = null;
                return view;
            }
            return content as View;
        }

        // Value of a (dotted) property path on an item; no path gives the item.
        public static object Read(object item, string path)
        {
            if (string.IsNullOrEmpty(path))
                return item;
            foreach (string part in path.Split('.'))
                item = item?.GetType().GetProperty(part)?.GetValue(item);
            return item;
        }

        public static string Text(object item, string path) => Read(item, path)?.ToString();

        public static List<object> List(IEnumerable source) => source?.Cast<object>().ToList() ?? new List<object>();

        public static int Compare(object a, object b)
        {
            if (a == null || b == null)
                return a == null ? (b == null ? 0 : -1) : 1;
            if (a is IComparable comparable && a.GetType() == b.GetType())
                return comparable.CompareTo(b);
            return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
        }
    }
}

// Namespaces the app only imports (nothing in them is used): they must exist.
namespace Syncfusion.GridCommon.ScrollAxis { internal static class NamespaceMarker { } }
namespace Syncfusion.ListView.XForms.Helpers { internal static class NamespaceMarker { } }
namespace Syncfusion.SfBadgeView.XForms { internal static class NamespaceMarker { } }
namespace Syncfusion.SfChat.XForms { internal static class NamespaceMarker { } }
namespace Syncfusion.SfPopupLayout.XForms { internal static class NamespaceMarker { } }
namespace Syncfusion.SfRichTextEditor.XForms.Delta.Internal { internal static class NamespaceMarker { } }
namespace Syncfusion.XForms.ImageEditor { internal static class NamespaceMarker { } }
