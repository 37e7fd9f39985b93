// Stand-in for Xamarin.Forms (not served here): BindableProperty, BindableObject and their value store.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public enum BindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneWayToSource,
        OneTime,
    }

    public sealed class BindableProperty
    {
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate object CoerceValueDelegate(BindableObject bindable, object value);
        public delegate object CreateDefaultValueDelegate(BindableObject bindable);
        public delegate bool ValidateValueDelegate(BindableObject bindable, object value);

        BindableProperty(string propertyName, Type returnType, Type declaringType, object defaultValue, BindingMode defaultBindingMode,
            ValidateValueDelegate validateValue, BindingPropertyChangedDelegate propertyChanged, BindingPropertyChangingDelegate propertyChanging,
            CoerceValueDelegate coerceValue, CreateDefaultValueDelegate defaultValueCreator, bool isAttached, bool isReadOnly)
        {
            if (propertyName == null)
                throw new ArgumentNullException(nameof(propertyName));
            if (returnType == null)
                throw new ArgumentNullException(nameof(returnType));
            if (defaultBindingMode == BindingMode.Default)
                defaultBindingMode = BindingMode.OneWay;
            // Unlike Xamarin.Forms, which throws an ArgumentException when a non-null default
            // value is not an instance of the return type, this stub keeps any default value
            // without checking its type.
            if (defaultValue == null && returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null)
                defaultValue = Activator.CreateInstance(returnType);
            PropertyName = propertyName;
            ReturnType = returnType;
            DeclaringType = declaringType;
            DefaultValue = defaultValue;
            DefaultBindingMode = defaultBindingMode;
            ValidateValue = validateValue;
            PropertyChanged = propertyChanged;
            PropertyChanging = propertyChanging;
            CoerceValue = coerceValue;
            DefaultValueCreator = defaultValueCreator;
            IsAttached = isAttached;
            IsReadOnly = isReadOnly;
        }

        public string PropertyName { get; }
        public Type ReturnType { get; }
        public Type DeclaringType { get; }
        public object DefaultValue { get; }
        public BindingMode DefaultBindingMode { get; }
        public bool IsReadOnly { get; }
        internal bool IsAttached { get; }
        internal ValidateValueDelegate ValidateValue { get; }
        internal BindingPropertyChangedDelegate PropertyChanged { get; }
        internal BindingPropertyChangingDelegate PropertyChanging { get; }
        internal CoerceValueDelegate CoerceValue { get; }
        internal CreateDefaultValueDelegate DefaultValueCreator { get; }

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            return new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue,
                propertyChanged, propertyChanging, coerceValue, defaultValueCreator, false, false);
        }

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            return new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue,
                propertyChanged, propertyChanging, coerceValue, defaultValueCreator, true, false);
        }

        public static BindablePropertyKey CreateReadOnly(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWayToSource, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            return new BindablePropertyKey(new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode,
                validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator, false, true));
        }

        public override string ToString() => PropertyName;
    }

    public sealed class BindablePropertyKey
    {
        internal BindablePropertyKey(BindableProperty property)
        {
            BindableProperty = property;
        }

        public BindableProperty BindableProperty { get; }
    }

    // The value a property shows is the one of its highest layer: inherited < implicit style < style < local (and local binding) < triggers.
    internal static class ValueLayer
    {
        public const int Inherited = 10;
        public const int ImplicitStyle = 40;
        public const int Style = 50;
        public const int Local = 100;
        public const int Trigger = 200;
        public static readonly object LocalOwner = new object();
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        sealed class Layer
        {
            public int Priority;
            public object Owner;
            public object Value;
            public long Order;
        }

        sealed class Slot
        {
            public readonly List<Layer> Layers = new List<Layer>();
            public object Default;
            public bool DefaultMade;
            public object Effective;
            public bool EffectiveKnown;
            public BindingExpression LocalBinding;
            public string DynamicResourceKey;
        }

        static long s_order;
        readonly Dictionary<BindableProperty, Slot> _slots = new Dictionary<BindableProperty, Slot>();
        readonly List<BindingExpression> _expressions = new List<BindingExpression>();

        public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject),
            propertyChanged: (b, o, n) => b.OnBindingContextPropertyChanged());

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        public event EventHandler BindingContextChanged;

        public object BindingContext
        {
            get => GetValue(BindingContextProperty);
            set => SetValue(BindingContextProperty, value);
        }

        internal object InheritedBindingContext => GetLayerValue(BindingContextProperty, ValueLayer.Inherited, ValueLayer.LocalOwner);

        public object GetValue(BindableProperty property)
        {
            if (property == null)
                throw new ArgumentNullException(nameof(property));
            Slot slot = GetSlot(property, false);
            if (slot == null)
                return property.DefaultValueCreator != null ? GetDefault(GetSlot(property, true), property) : property.DefaultValue;
            if (!slot.EffectiveKnown)
            {
                slot.Effective = ComputeEffective(slot, property);
                slot.EffectiveKnown = true;
            }
            return slot.Effective;
        }

        public void SetValue(BindableProperty property, object value)
        {
            if (property == null)
                throw new ArgumentNullException(nameof(property));
            if (property.IsReadOnly)
                throw new InvalidOperationException($"The BindableProperty \"{property.PropertyName}\" is readonly.");
            SetValueManually(property, value);
        }

        public void SetValue(BindablePropertyKey propertyKey, object value)
        {
            if (propertyKey == null)
                throw new ArgumentNullException(nameof(propertyKey));
            SetValueManually(propertyKey.BindableProperty, value);
        }

        void SetValueManually(BindableProperty property, object value)
        {
            Slot slot = GetSlot(property, true);
            if (slot.LocalBinding != null)
            {
                BindingMode mode = slot.LocalBinding.Mode;
                if (mode == BindingMode.OneWay || mode == BindingMode.OneTime)
                    RemoveBinding(property);
            }
            slot.DynamicResourceKey = null;
            SetLayerValue(property, value, ValueLayer.Local, ValueLayer.LocalOwner);
        }

        public void ClearValue(BindableProperty property)
        {
            // Xamarin.Forms throws InvalidOperationException when ClearValue is given a read-only
            // property, but this stub clears the local value of a read-only property without that
            // check.
            if (property == null)
                throw new ArgumentNullException(nameof(property));
            ClearLayerValue(property, ValueLayer.Local, ValueLayer.LocalOwner);
        }

        public void ClearValue(BindablePropertyKey propertyKey) => ClearValue(propertyKey.BindableProperty);

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            if (targetProperty == null)
                throw new ArgumentNullException(nameof(targetProperty));
            if (binding == null)
                throw new ArgumentNullException(nameof(binding));
            RemoveBinding(targetProperty);
            Slot slot = GetSlot(targetProperty, true);
            slot.DynamicResourceKey = null;
            slot.LocalBinding = AddBindingExpression(targetProperty, binding, ValueLayer.Local, ValueLayer.LocalOwner);
        }

        public void RemoveBinding(BindableProperty property)
        {
            Slot slot = GetSlot(property, false);
            if (slot?.LocalBinding == null)
                return;
            RemoveBindingExpression(slot.LocalBinding);
            slot.LocalBinding = null;
        }

        public static void SetInheritedBindingContext(BindableObject bindable, object value)
        {
            if (bindable == null)
                return;
            bindable.SetLayerValue(BindingContextProperty, value, ValueLayer.Inherited, ValueLayer.LocalOwner);
            // A bound BindingContext reads its path on the inherited context.
            bindable.GetSlot(BindingContextProperty, false)?.LocalBinding?.Apply();
        }

        protected virtual void OnBindingContextChanged()
        {
            BindingContextChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }

        void OnBindingContextPropertyChanged()
        {
            ApplyAllBindings();
            OnBindingContextChanged();
        }

        void ApplyAllBindings()
        {
            foreach (BindingExpression expression in _expressions.ToArray())
                expression.Apply();
        }

        // ---- layered store, used by bindings, styles, triggers and dynamic resources ----

        internal BindingExpression AddBindingExpression(BindableProperty property, BindingBase binding, int priority, object owner)
        {
            var expression = new BindingExpression(this, property, binding, priority, owner);
            _expressions.Add(expression);
            expression.Apply();
            return expression;
        }

        internal void RemoveBindingExpression(BindingExpression expression)
        {
            if (expression == null)
                return;
            expression.Unapply();
            _expressions.Remove(expression);
        }

        internal void SetDynamicResourceKey(BindableProperty property, string key)
        {
            RemoveBinding(property);
            GetSlot(property, true).DynamicResourceKey = key;
        }

        internal IEnumerable<KeyValuePair<BindableProperty, string>> DynamicResourceKeys()
        {
            return _slots.Where(p => p.Value.DynamicResourceKey != null)
                .Select(p => new KeyValuePair<BindableProperty, string>(p.Key, p.Value.DynamicResourceKey)).ToList();
        }

        internal void SetValueFromDynamicResource(BindableProperty property, object value)
        {
            SetLayerValue(property, value, ValueLayer.Local, ValueLayer.LocalOwner);
        }

        internal object GetLayerValue(BindableProperty property, int priority, object owner)
        {
            Slot slot = GetSlot(property, false);
            Layer layer = slot?.Layers.FirstOrDefault(l => l.Priority == priority && ReferenceEquals(l.Owner, owner));
            return layer != null ? layer.Value : null;
        }

        internal void SetLayerValue(BindableProperty property, object value, int priority, object owner, bool fromBinding = false)
        {
            value = ConvertForProperty(property, value);
            if (property.ValidateValue != null && !property.ValidateValue(this, value))
                throw new ArgumentException($"Value is an invalid value for {property.PropertyName}", nameof(value));
            Slot slot = GetSlot(property, true);
            GetValue(property);
            Layer layer = slot.Layers.FirstOrDefault(l => l.Priority == priority && ReferenceEquals(l.Owner, owner));
            if (layer == null)
            {
                layer = new Layer { Priority = priority, Owner = owner, Order = ++s_order };
                slot.Layers.Add(layer);
            }
            layer.Value = value;
            Refresh(property, slot, fromBinding);
        }

        // Converts to the property's type; a string may also use a [TypeConverter] on the matching CLR property (e.g. FontSize "Small").
        object ConvertForProperty(BindableProperty property, object value)
        {
            Type type = property.ReturnType;
            // Xamarin.Forms rejects a null for a non-nullable value type, logs a warning and keeps
            // the old value, but this stub writes the property's default value instead.
            if (value == null && type.IsValueType && Nullable.GetUnderlyingType(type) == null)
                return property.DefaultValue;
            object converted = ValueConverter.ConvertTo(value, type);
            if (converted == null || type.IsInstanceOfType(converted) || (Nullable.GetUnderlyingType(type)?.IsInstanceOfType(converted) ?? false))
                return converted;
            // Xamarin.Forms does not run the CLR property's TypeConverter when a value is set from
            // code, but this stub does, so some strings are accepted here that the library would
            // not convert.
            if (value is string text)
            {
                var attribute = GetType().GetProperty(property.PropertyName)?.GetCustomAttributes(typeof(TypeConverterAttribute), true).FirstOrDefault() as TypeConverterAttribute;
                Type converterType = attribute?.ConverterType ?? (attribute != null ? Type.GetType(attribute.ConverterTypeName) : null);
                if (converterType != null && Activator.CreateInstance(converterType) is TypeConverter converter)
                    return converter.ConvertFromInvariantString(text);
            }
            // Xamarin.Forms logs a warning and leaves the property unchanged when a value cannot
            // be converted, but this stub throws an ArgumentException that reaches the caller of
            // SetValue.
            throw new ArgumentException($"Value \"{value}\" is an invalid value for {property.PropertyName} ({type.Name})", nameof(value));
        }

        internal void ClearLayerValue(BindableProperty property, int priority, object owner)
        {
            Slot slot = GetSlot(property, false);
            if (slot == null)
                return;
            GetValue(property);
            if (slot.Layers.RemoveAll(l => l.Priority == priority && ReferenceEquals(l.Owner, owner)) > 0)
                Refresh(property, slot, false);
        }

        // Re-runs coercion (e.g. IsEnabled following a command's CanExecute).
        internal void CoerceValue(BindableProperty property)
        {
            GetValue(property);
            Refresh(property, GetSlot(property, true), false);
        }

        void Refresh(BindableProperty property, Slot slot, bool fromBinding)
        {
            object oldValue = GetValue(property);
            object newValue = ComputeEffective(slot, property);
            bool same = property == BindingContextProperty ? ReferenceEquals(oldValue, newValue) : Equals(oldValue, newValue);
            if (same)
            {
                slot.Effective = newValue;
                slot.EffectiveKnown = true;
                return;
            }
            property.PropertyChanging?.Invoke(this, oldValue, newValue);
            OnPropertyChanging(property.PropertyName);
            slot.Effective = newValue;
            slot.EffectiveKnown = true;
            if (!fromBinding)
            {
                foreach (BindingExpression expression in _expressions.ToArray())
                    if (expression.Property == property)
                        expression.OnTargetChanged();
            }
            OnPropertyChanged(property.PropertyName);
            property.PropertyChanged?.Invoke(this, oldValue, newValue);
        }

        object ComputeEffective(Slot slot, BindableProperty property)
        {
            Layer top = null;
            foreach (Layer layer in slot.Layers)
                if (top == null || layer.Priority > top.Priority || (layer.Priority == top.Priority && layer.Order > top.Order))
                    top = layer;
            object value = top != null ? top.Value : GetDefault(slot, property);
            if (property.CoerceValue != null)
                value = property.CoerceValue(this, value);
            return value;
        }

        object GetDefault(Slot slot, BindableProperty property)
        {
            if (property.DefaultValueCreator == null)
                return property.DefaultValue;
            if (!slot.DefaultMade)
            {
                slot.DefaultMade = true;
                slot.Default = property.DefaultValueCreator(this);
            }
            return slot.Default;
        }

        Slot GetSlot(BindableProperty property, bool create)
        {
            if (_slots.TryGetValue(property, out Slot slot) || !create)
                return slot;
            slot = new Slot();
            _slots[property] = slot;
            return slot;
        }
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default,
            IValueConverter converter = null, string stringFormat = null)
        {
            self.SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));
        }
    }
}
