// Stand-in for Xamarin.Forms (not served here): Element (the tree, resources lookup, dynamic resources, names), NavigableElement, effects.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public interface IResourcesProvider
    {
        bool IsResourcesCreated { get; }
        ResourceDictionary Resources { get; set; }
    }

    public abstract class Element : BindableObject
    {
        readonly List<Element> _logicalChildren = new List<Element>();
        Element _parent;
        string _styleId;
        ObservableCollection<Effect> _effects;
        ResourceDictionary _ownResources;

        public string StyleId
        {
            get => _styleId;
            set
            {
                if (_styleId == value)
                    return;
                OnPropertyChanging();
                _styleId = value;
                OnPropertyChanged();
            }
        }

        public IList<Effect> Effects
        {
            get
            {
                if (_effects == null)
                {
                    _effects = new ObservableCollection<Effect>();
                    _effects.CollectionChanged += (s, e) =>
                    {
                        foreach (Effect effect in e.OldItems?.Cast<Effect>() ?? Enumerable.Empty<Effect>())
                            effect.Element = null;
                        foreach (Effect effect in e.NewItems?.Cast<Effect>() ?? Enumerable.Empty<Effect>())
                            effect.Element = this;
                    };
                }
                return _effects;
            }
        }

        public ReadOnlyCollection<Element> LogicalChildren => _logicalChildren.AsReadOnly();

        internal IReadOnlyList<Element> LogicalChildrenInternal => _logicalChildren;

        // Elements that inherit this element's BindingContext without being logical children (gesture recognizers, spans...).
        internal virtual IEnumerable<Element> ContextChildren => _logicalChildren;

        public Element Parent
        {
            get => _parent;
            set
            {
                if (ReferenceEquals(_parent, value))
                    return;
                OnPropertyChanging();
                _parent = value;
                if (value != null)
                    SetInheritedBindingContext(this, value.BindingContext);
                OnParentSet();
                OnPropertyChanged();
                OnResourcesChangedInternal();
            }
        }

        public Element RealParent => _parent;

        protected virtual void OnParentSet()
        {
        }

        protected void AddLogicalChild(Element element)
        {
            if (element == null || _logicalChildren.Contains(element))
                return;
            _logicalChildren.Add(element);
            OnChildAdded(element);
        }

        protected void RemoveLogicalChild(Element element)
        {
            if (element == null)
                return;
            int index = _logicalChildren.IndexOf(element);
            if (index < 0)
                return;
            _logicalChildren.RemoveAt(index);
            OnChildRemoved(element, index);
        }

        internal void AddLogicalChildInternal(Element element) => AddLogicalChild(element);
        internal void RemoveLogicalChildInternal(Element element) => RemoveLogicalChild(element);

        protected virtual void OnChildAdded(Element child)
        {
            child.Parent = this;
        }

        protected virtual void OnChildRemoved(Element child, int oldLogicalIndex)
        {
            if (ReferenceEquals(child.Parent, this))
                child.Parent = null;
        }

        protected override void OnBindingContextChanged()
        {
            object context = BindingContext;
            foreach (Element child in ContextChildren.ToArray())
                SetInheritedBindingContext(child, context);
            base.OnBindingContextChanged();
        }

        public object FindByName(string name) => NameScope.FindNameScope(this)?.FindByName(name);

        // ---- resources ----

        // Looks a key up in this element's resources, then its parents', then the application's.
        public bool TryGetResource(string key, out object value)
        {
            for (Element e = this; e != null; e = e.Parent)
            {
                if (e is IResourcesProvider provider && provider.IsResourcesCreated && provider.Resources.TryGetValue(key, out value))
                    return true;
                if (e is Application)
                {
                    value = null;
                    return false;
                }
            }
            Application app = Application.Current;
            if (app != null && app.IsResourcesCreated && app.Resources.TryGetValue(key, out value))
                return true;
            value = null;
            return false;
        }

        public void SetDynamicResource(BindableProperty property, string key)
        {
            if (property == null)
                throw new ArgumentNullException(nameof(property));
            SetDynamicResourceKey(property, key);
            if (TryGetResource(key, out object value))
                SetValueFromDynamicResource(property, value);
        }

        // The Resources of an IResourcesProvider (Application, VisualElement): made on first read; a change reaches the children.
        internal bool HasOwnResources => _ownResources != null;

        internal ResourceDictionary OwnResources
        {
            get
            {
                if (_ownResources == null)
                    OwnResources = new ResourceDictionary();
                return _ownResources;
            }
            set
            {
                if (ReferenceEquals(_ownResources, value))
                    return;
                OnPropertyChanging(nameof(IResourcesProvider.Resources));
                if (_ownResources != null)
                    _ownResources.ValuesChanged -= OnOwnResourcesChanged;
                _ownResources = value;
                if (_ownResources != null)
                    _ownResources.ValuesChanged += OnOwnResourcesChanged;
                OnResourcesChangedInternal();
                OnPropertyChanged(nameof(IResourcesProvider.Resources));
            }
        }

        void OnOwnResourcesChanged(object sender, EventArgs e) => OnResourcesChangedInternal();

        internal void OnResourcesChangedInternal()
        {
            OnResourcesChanged();
            foreach (Element child in ContextChildren.ToArray())
                child.OnResourcesChangedInternal();
        }

        // Resources above may have changed: refresh dynamic resources (NavigableElement also refreshes implicit styles).
        internal virtual void OnResourcesChanged()
        {
            foreach (KeyValuePair<BindableProperty, string> pair in DynamicResourceKeys())
                if (TryGetResource(pair.Value, out object value))
                    SetValueFromDynamicResource(pair.Key, value);
        }
    }

    public class NavigableElement : Element
    {
        public static readonly BindableProperty NavigationProperty = BindableProperty.Create(nameof(Navigation), typeof(INavigation), typeof(NavigableElement), null,
            defaultValueCreator: b => new NavigationProxy((NavigableElement)b));

        public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(NavigableElement), null,
            propertyChanged: (b, o, n) => ((NavigableElement)b).OnStyleChanged((Style)o, (Style)n));

        Style _implicitStyle;

        public INavigation Navigation
        {
            get => (INavigation)GetValue(NavigationProperty);
            internal set => SetValue(NavigationProperty, value);
        }

        public Style Style
        {
            get => (Style)GetValue(StyleProperty);
            set => SetValue(StyleProperty, value);
        }

        void OnStyleChanged(Style oldStyle, Style newStyle)
        {
            oldStyle?.Unapply(this, ValueLayer.Style);
            newStyle?.Apply(this, ValueLayer.Style);
        }

        internal override void OnResourcesChanged()
        {
            base.OnResourcesChanged();
            Style found = FindImplicitStyle();
            if (ReferenceEquals(found, _implicitStyle))
                return;
            _implicitStyle?.Unapply(this, ValueLayer.ImplicitStyle);
            _implicitStyle = found;
            _implicitStyle?.Apply(this, ValueLayer.ImplicitStyle);
        }

        Style FindImplicitStyle()
        {
            // The walk climbs to NavigableElement, so a style keyed by View or VisualElement with
            // ApplyToDerivedTypes can apply here; Xamarin.Forms stops its implicit-style search at
            // framework base types such as View and VisualElement.
            for (Type type = GetType(); type != null && type != typeof(NavigableElement); type = type.BaseType)
            {
                if (TryGetResource(type.FullName, out object value) && value is Style style)
                {
                    if (type == GetType() || style.ApplyToDerivedTypes)
                        return style;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Unlike Xamarin.Forms, where Effect is abstract with OnAttached and OnDetached hooks and an
    /// IsAttached flag, this stub only records Element and ResolveId and never attaches anything to
    /// a platform.
    /// </summary>
    public class Effect
    {
        internal Effect()
        {
        }

        public Element Element { get; internal set; }
        public string ResolveId { get; internal set; }
    }

    public class RoutingEffect : Effect
    {
        protected RoutingEffect(string effectId)
        {
            ResolveId = effectId;
        }
    }
}
