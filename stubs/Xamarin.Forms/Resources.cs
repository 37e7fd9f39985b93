// Stand-in for Xamarin.Forms (not served here): ResourceDictionary, Style and Setter.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Xml;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public class ResourceDictionary : IDictionary<string, object>
    {
        // Set by the XAML loader: loads the ResourceDictionary that a Source names (uri, resource path, assembly).
        public static Func<Uri, string, Assembly, ResourceDictionary> SourceLoader { get; set; }

        readonly Dictionary<string, object> _inner = new Dictionary<string, object>();
        readonly ObservableCollection<ResourceDictionary> _merged = new ObservableCollection<ResourceDictionary>();
        ResourceDictionary _mergedInstance;
        Uri _source;

        internal event EventHandler ValuesChanged;

        public ResourceDictionary()
        {
            _merged.CollectionChanged += (s, e) =>
            {
                foreach (ResourceDictionary d in e.OldItems?.Cast<ResourceDictionary>() ?? Enumerable.Empty<ResourceDictionary>())
                    d.ValuesChanged -= OnInnerChanged;
                foreach (ResourceDictionary d in e.NewItems?.Cast<ResourceDictionary>() ?? Enumerable.Empty<ResourceDictionary>())
                    d.ValuesChanged += OnInnerChanged;
                OnValuesChanged();
            };
        }

        void OnInnerChanged(object sender, EventArgs e) => OnValuesChanged();

        void OnValuesChanged() => ValuesChanged?.Invoke(this, EventArgs.Empty);

        public ICollection<ResourceDictionary> MergedDictionaries => _merged;

        [TypeConverter(typeof(UriTypeConverter))]
        public Uri Source
        {
            get => _source;
            // In Xamarin.Forms this setter throws InvalidOperationException, because Source can
            // only be set from XAML. This stub instead loads the dictionary through SourceLoader,
            // and throws only when no loader is set.
            set => SetAndLoadSource(value, value?.OriginalString, null, null);
        }

        public void SetAndLoadSource(Uri value, string resourcePath, Assembly assembly, IXmlLineInfo lineInfo)
        {
            _source = value;
            if (value == null)
            {
                SetMergedInstance(null);
                return;
            }
            Func<Uri, string, Assembly, ResourceDictionary> loader = SourceLoader;
            if (loader == null)
                throw new InvalidOperationException("No XAML loader is set to load ResourceDictionary.Source " + value);
            SetMergedInstance(loader(value, resourcePath, assembly));
        }

        void SetMergedInstance(ResourceDictionary instance)
        {
            if (_mergedInstance != null)
                _mergedInstance.ValuesChanged -= OnInnerChanged;
            _mergedInstance = instance;
            if (_mergedInstance != null)
                _mergedInstance.ValuesChanged += OnInnerChanged;
            OnValuesChanged();
        }

        public object this[string index]
        {
            get
            {
                if (TryGetValue(index, out object value))
                    return value;
                throw new KeyNotFoundException($"The resource '{index}' is not present in the dictionary.");
            }
            set
            {
                _inner[index] = value;
                OnValuesChanged();
            }
        }

        public bool TryGetValue(string key, out object value)
        {
            if (_inner.TryGetValue(key, out value))
                return true;
            if (_mergedInstance != null && _mergedInstance.TryGetValue(key, out value))
                return true;
            foreach (ResourceDictionary dictionary in _merged.Reverse())
                if (dictionary != null && dictionary.TryGetValue(key, out value))
                    return true;
            value = null;
            return false;
        }

        public bool ContainsKey(string key) => _inner.ContainsKey(key);

        public void Add(string key, object value)
        {
            if (_inner.ContainsKey(key))
                throw new ArgumentException($"A resource with the key '{key}' is already present in the ResourceDictionary.");
            _inner.Add(key, value);
            OnValuesChanged();
        }

        // An implicit style: keyed by its target type's full name.
        public void Add(Style style)
        {
            // Xamarin.Forms stores an implicit style with Add, so a second style for the same
            // target type throws ArgumentException. It also keeps a list of styles under a class's
            // prefixed key. This stub writes through the indexer, so a later style replaces an
            // earlier one, and a class key holds a single Style rather than a list.
            if (style.TargetType == null)
                throw new ArgumentException("Style without TargetType");
            if (string.IsNullOrEmpty(style.Class))
                this[style.TargetType.FullName] = style;
            else
                this[Style.StyleClassPrefix + style.Class] = style;
        }

        public void Add(ResourceDictionary mergedResourceDictionary) => MergedDictionaries.Add(mergedResourceDictionary);

        public bool Remove(string key)
        {
            bool removed = _inner.Remove(key);
            if (removed)
                OnValuesChanged();
            return removed;
        }

        public void Clear()
        {
            _inner.Clear();
            OnValuesChanged();
        }

        public ICollection<string> Keys => _inner.Keys;
        public ICollection<object> Values => _inner.Values;
        public int Count => _inner.Count;
        bool ICollection<KeyValuePair<string, object>>.IsReadOnly => false;

        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item) => Add(item.Key, item.Value);
        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)_inner).Contains(item);
        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => ((ICollection<KeyValuePair<string, object>>)_inner).CopyTo(array, arrayIndex);
        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item) => Remove(item.Key);
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _inner.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [ContentProperty("Setters")]
    public sealed class Style
    {
        internal const string StyleClassPrefix = "Xamarin.Forms.StyleClass.";

        readonly Dictionary<BindableObject, Style> _resolvedBase = new Dictionary<BindableObject, Style>();

        public Style([Parameter("TargetType")] Type targetType)
        {
            TargetType = targetType ?? throw new ArgumentNullException(nameof(targetType));
        }

        public Type TargetType { get; }
        public IList<Setter> Setters { get; } = new List<Setter>();
        public Style BasedOn { get; set; }
        public string BasedOnResourceKey { get; set; }
        public bool ApplyToDerivedTypes { get; set; }
        public string Class { get; set; }

        // Applies the setters (base style first) on a layer of the target's values.
        internal void Apply(BindableObject target, int priority)
        {
            Style baseStyle = BasedOn;
            if (baseStyle == null && BasedOnResourceKey != null && target is Element element && element.TryGetResource(BasedOnResourceKey, out object found))
                baseStyle = found as Style;
            if (baseStyle != null)
            {
                _resolvedBase[target] = baseStyle;
                baseStyle.Apply(target, priority);
            }
            foreach (Setter setter in Setters)
                setter.Apply(target, priority);
        }

        internal void Unapply(BindableObject target, int priority)
        {
            foreach (Setter setter in Setters)
                setter.Unapply(target, priority);
            if (_resolvedBase.TryGetValue(target, out Style baseStyle))
            {
                _resolvedBase.Remove(target);
                baseStyle.Unapply(target, priority);
            }
        }
    }

    [ContentProperty("Value")]
    public sealed class Setter
    {
        readonly Dictionary<(BindableObject, int), BindingExpression> _bindings = new Dictionary<(BindableObject, int), BindingExpression>();

        public BindableProperty Property { get; set; }
        public object Value { get; set; }

        internal void Apply(BindableObject target, int priority)
        {
            if (Property == null)
                return;
            if (Value is BindingBase binding)
            {
                Unapply(target, priority);
                _bindings[(target, priority)] = target.AddBindingExpression(Property, binding, priority, this);
                return;
            }
            target.SetLayerValue(Property, Value, priority, this);
        }

        internal void Unapply(BindableObject target, int priority)
        {
            if (Property == null)
                return;
            if (_bindings.TryGetValue((target, priority), out BindingExpression expression))
            {
                _bindings.Remove((target, priority));
                target.RemoveBindingExpression(expression);
            }
            target.ClearLayerValue(Property, priority, this);
        }
    }

    public interface IAttachedObject
    {
        void AttachTo(BindableObject bindable);
        void DetachFrom(BindableObject bindable);
    }

    public abstract class Behavior : BindableObject, IAttachedObject
    {
        internal Behavior(Type associatedType)
        {
            AssociatedType = associatedType;
        }

        protected Type AssociatedType { get; }

        void IAttachedObject.AttachTo(BindableObject bindable) => AttachTo(bindable);
        void IAttachedObject.DetachFrom(BindableObject bindable) => DetachFrom(bindable);

        internal void AttachTo(BindableObject bindable)
        {
            if (bindable == null)
                throw new ArgumentNullException(nameof(bindable));
            if (!AssociatedType.IsInstanceOfType(bindable))
                throw new InvalidOperationException("bindable not an instance of AssociatedType");
            OnAttachedTo(bindable);
        }

        internal void DetachFrom(BindableObject bindable) => OnDetachingFrom(bindable);

        protected virtual void OnAttachedTo(BindableObject bindable)
        {
        }

        protected virtual void OnDetachingFrom(BindableObject bindable)
        {
        }
    }

    public abstract class Behavior<T> : Behavior where T : BindableObject
    {
        protected Behavior() : base(typeof(T))
        {
        }

        protected override void OnAttachedTo(BindableObject bindable)
        {
            base.OnAttachedTo(bindable);
            OnAttachedTo((T)bindable);
        }

        protected virtual void OnAttachedTo(T bindable)
        {
        }

        protected override void OnDetachingFrom(BindableObject bindable)
        {
            OnDetachingFrom((T)bindable);
            base.OnDetachingFrom(bindable);
        }

        protected virtual void OnDetachingFrom(T bindable)
        {
        }
    }

    /// <summary>
    /// Unlike Xamarin.Forms triggers, triggers in this stub have no EnterActions, ExitActions or
    /// conditions. Only their Setters are applied and removed.
    /// </summary>
    public abstract class TriggerBase : BindableObject, IAttachedObject
    {
        internal TriggerBase(Type targetType)
        {
            TargetType = targetType ?? throw new ArgumentNullException(nameof(targetType));
        }

        public Type TargetType { get; }
        public IList<Setter> Setters { get; } = new List<Setter>();
        public bool IsSealed { get; private set; }

        void IAttachedObject.AttachTo(BindableObject bindable) => AttachTo(bindable);
        void IAttachedObject.DetachFrom(BindableObject bindable) => DetachFrom(bindable);

        internal void AttachTo(BindableObject bindable)
        {
            IsSealed = true;
            OnAttachedTo(bindable);
        }

        internal void DetachFrom(BindableObject bindable)
        {
            OnDetachingFrom(bindable);
            foreach (Setter setter in Setters)
                setter.Unapply(bindable, ValueLayer.Trigger);
        }

        internal virtual void OnAttachedTo(BindableObject bindable)
        {
        }

        internal virtual void OnDetachingFrom(BindableObject bindable)
        {
        }

        internal void SetActive(BindableObject bindable, bool active)
        {
            foreach (Setter setter in Setters)
            {
                if (active)
                    setter.Apply(bindable, ValueLayer.Trigger);
                else
                    setter.Unapply(bindable, ValueLayer.Trigger);
            }
        }

        internal static bool ValueMatches(object actual, object expected)
        {
            if (Equals(actual, expected))
                return true;
            if (actual == null || expected == null)
                return false;
            try
            {
                object converted = ValueConverter.ConvertTo(expected, actual.GetType());
                return Equals(actual, converted);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    // Applies its setters while the binding's value equals Value.
    [ContentProperty("Setters")]
    public sealed class DataTrigger : TriggerBase
    {
        readonly BindableProperty _valueProperty;
        readonly Dictionary<BindableObject, BindingExpression> _attached = new Dictionary<BindableObject, BindingExpression>();
        readonly HashSet<BindableObject> _active = new HashSet<BindableObject>();

        public DataTrigger([Parameter("TargetType")] Type targetType) : base(targetType)
        {
            _valueProperty = BindableProperty.CreateAttached("DataTriggerValue", typeof(object), typeof(DataTrigger), null,
                propertyChanged: (b, o, n) => Evaluate(b));
        }

        public BindingBase Binding { get; set; }
        public object Value { get; set; }

        internal override void OnAttachedTo(BindableObject bindable)
        {
            if (Binding == null || _attached.ContainsKey(bindable))
                return;
            _attached[bindable] = bindable.AddBindingExpression(_valueProperty, Binding, ValueLayer.Local, this);
            Evaluate(bindable);
        }

        internal override void OnDetachingFrom(BindableObject bindable)
        {
            if (_attached.TryGetValue(bindable, out BindingExpression expression))
            {
                _attached.Remove(bindable);
                bindable.RemoveBindingExpression(expression);
                bindable.ClearLayerValue(_valueProperty, ValueLayer.Local, this);
            }
            _active.Remove(bindable);
        }

        void Evaluate(BindableObject bindable)
        {
            if (!_attached.ContainsKey(bindable))
                return;
            bool match = ValueMatches(bindable.GetValue(_valueProperty), Value);
            if (match == _active.Contains(bindable))
                return;
            if (match)
                _active.Add(bindable);
            else
                _active.Remove(bindable);
            SetActive(bindable, match);
        }
    }
}
