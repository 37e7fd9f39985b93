// Stand-in for Xamarin.Forms (not served here): x:Name scopes (INameScope, NameScope) and FindByName.
using System;
using System.Collections.Generic;

namespace Xamarin.Forms.Internals
{
    public interface INameScope
    {
        object FindByName(string name);
        void RegisterName(string name, object scopedElement);
    }

    public class NameScope : INameScope
    {
        public static readonly BindableProperty NameScopeProperty = BindableProperty.CreateAttached("NameScope", typeof(INameScope), typeof(NameScope), null);

        readonly Dictionary<string, object> _names = new Dictionary<string, object>();

        public static INameScope GetNameScope(BindableObject bindable) => (INameScope)bindable.GetValue(NameScopeProperty);

        public static void SetNameScope(BindableObject bindable, INameScope value)
        {
            if (bindable.GetValue(NameScopeProperty) == null)
                bindable.SetValue(NameScopeProperty, value);
        }

        /// <summary>
        /// A null name gives null in this stub, while the Xamarin.Forms NameScope passes the name
        /// to its dictionary lookup, which throws ArgumentNullException for null.
        /// </summary>
        public object FindByName(string name) => name != null && _names.TryGetValue(name, out object value) ? value : null;

        public void RegisterName(string name, object scopedElement)
        {
            if (_names.ContainsKey(name))
                throw new ArgumentException($"An element with the key '{name}' already exists in NameScope", nameof(name));
            _names[name] = scopedElement;
        }

        // The nearest scope: this element's own, else its parents'.
        public static INameScope FindNameScope(Element element)
        {
            for (Element e = element; e != null; e = e.Parent)
            {
                INameScope scope = GetNameScope(e);
                if (scope != null)
                    return scope;
            }
            return null;
        }
    }
}

namespace Xamarin.Forms
{
    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name) => (T)element.FindByName(name);
    }
}
