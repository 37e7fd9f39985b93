// Stand-in for Xamarin.Forms (not served here): bindings (BindingBase, Binding, IValueConverter) and the expression that keeps target and source in step.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class BindingBase
    {
        public static readonly object DoNothing = new object();

        /// <summary>
        /// In Xamarin.Forms, setting Mode, StringFormat, TargetNullValue or FallbackValue on a
        /// binding that is already applied throws InvalidOperationException, but in this stub they
        /// can be changed at any time.
        /// </summary>
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
        public object TargetNullValue { get; set; }
        public object FallbackValue { get; set; }

        internal virtual object GetSourceValue(object value, Type targetPropertyType)
        {
            if (value == null && TargetNullValue != null)
                return TargetNullValue;
            if (StringFormat != null && (targetPropertyType == typeof(string) || targetPropertyType == typeof(object)))
                return string.Format(CultureInfo.CurrentCulture, StringFormat, value);
            return value;
        }
    }

    public sealed class Binding : BindingBase
    {
        public const string SelfPath = ".";

        public Binding()
        {
        }

        /// <summary>
        /// Xamarin.Forms throws ArgumentNullException for a null path and ArgumentException for a
        /// blank one, but this stub accepts both, and the expression then binds to the source
        /// object itself.
        /// </summary>
        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null,
            string stringFormat = null, object source = null)
        {
            Path = path;
            Mode = mode;
            Converter = converter;
            ConverterParameter = converterParameter;
            StringFormat = stringFormat;
            Source = source;
        }

        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object Source { get; set; }

        internal override object GetSourceValue(object value, Type targetPropertyType)
        {
            if (Converter != null)
                value = Converter.Convert(value, targetPropertyType, ConverterParameter, CultureInfo.CurrentUICulture);
            return base.GetSourceValue(value, targetPropertyType);
        }

        internal object GetTargetValue(object value, Type sourcePropertyType)
        {
            if (Converter != null)
                value = Converter.ConvertBack(value, sourcePropertyType, ConverterParameter, CultureInfo.CurrentUICulture);
            return value;
        }
    }

    // One applied binding: it reads the path on the source, listens to every INotifyPropertyChanged on the way and writes the target.
    internal sealed class BindingExpression
    {
        readonly string[] _parts;
        readonly List<Action> _subscriptions = new List<Action>();
        readonly List<object> _chain = new List<object>();
        bool _applying;
        bool _pushing;
        bool _active;

        public BindingExpression(BindableObject target, BindableProperty property, BindingBase binding, int priority, object owner)
        {
            Target = target;
            Property = property;
            Binding = binding;
            Priority = priority;
            Owner = owner;
            _parts = ParsePath((binding as Binding)?.Path);
        }

        public BindableObject Target { get; }
        public BindableProperty Property { get; }
        public BindingBase Binding { get; }
        public int Priority { get; }
        public object Owner { get; }

        public BindingMode Mode => Binding.Mode == BindingMode.Default ? Property.DefaultBindingMode : Binding.Mode;

        static string[] ParsePath(string path)
        {
            // Xamarin.Forms paths also accept indexers such as Items[0], but this stub splits on
            // dots only, so a bracketed part is looked up as a plain member name and does not
            // resolve.
            if (string.IsNullOrWhiteSpace(path) || path.Trim() == Xamarin.Forms.Binding.SelfPath)
                return new string[0];
            return path.Trim().Split('.').Select(p => p.Trim()).ToArray();
        }

        object GetSource()
        {
            if (Binding is Binding b && b.Source != null)
                return b.Source;
            return Property == BindableObject.BindingContextProperty ? Target.InheritedBindingContext : Target.BindingContext;
        }

        public void Apply()
        {
            _active = true;
            Unsubscribe();
            BindingMode mode = Mode;
            bool resolved = Walk(GetSource(), mode != BindingMode.OneTime, out object value);
            if (mode == BindingMode.OneWayToSource)
            {
                OnTargetChanged();
                return;
            }
            if (resolved)
            {
                try
                {
                    value = Binding.GetSourceValue(value, Property.ReturnType);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine($"Binding: converter failed for {Property.PropertyName}: {e.Message}");
                    return;
                }
                if (ReferenceEquals(value, BindingBase.DoNothing))
                    return;
            }
            else if (Binding.FallbackValue != null)
            {
                value = Binding.FallbackValue;
            }
            else
            {
                // Nothing to read (no context yet, or a null on the path): the binding gives no value, so lower layers (style, default) show.
                _applying = true;
                try
                {
                    Target.ClearLayerValue(Property, Priority, Owner);
                }
                finally
                {
                    _applying = false;
                }
                return;
            }
            SetTarget(value);
        }

        public void Unapply()
        {
            _active = false;
            Unsubscribe();
        }

        void SetTarget(object value)
        {
            _applying = true;
            try
            {
                Target.SetLayerValue(Property, value, Priority, Owner, true);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"Binding: cannot set {Target.GetType().Name}.{Property.PropertyName}: {e.Message}");
            }
            finally
            {
                _applying = false;
            }
        }

        // The target changed by other means: push the value back for TwoWay and OneWayToSource.
        public void OnTargetChanged()
        {
            if (!_active || _applying)
                return;
            BindingMode mode = Mode;
            if (mode != BindingMode.TwoWay && mode != BindingMode.OneWayToSource)
                return;
            if (_parts.Length == 0 || !(Binding is Binding binding))
                return;
            if (mode == BindingMode.OneWayToSource && _chain.Count == 0)
                Walk(GetSource(), false, out _);
            if (_chain.Count < _parts.Length || _chain[_parts.Length - 1] == null)
                return;
            object owner = _chain[_parts.Length - 1];
            string last = _parts[_parts.Length - 1];
            _pushing = true;
            try
            {
                Type sourceType = GetPartType(owner, last) ?? typeof(object);
                object value = binding.GetTargetValue(Target.GetValue(Property), sourceType);
                if (ReferenceEquals(value, BindingBase.DoNothing))
                    return;
                SetPart(owner, last, ValueConverter.ConvertTo(value, sourceType));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"Binding: cannot update source {last}: {e.Message}");
            }
            finally
            {
                _pushing = false;
            }
        }

        bool Walk(object current, bool subscribe, out object value)
        {
            _chain.Clear();
            value = null;
            for (int i = 0; i < _parts.Length; i++)
            {
                if (current == null)
                    return false;
                _chain.Add(current);
                string part = _parts[i];
                if (subscribe && current is INotifyPropertyChanged npc)
                    Subscribe(npc, part);
                if (!TryGetPart(current, part, out current))
                    return false;
            }
            value = current;
            return true;
        }

        void Subscribe(INotifyPropertyChanged source, string name)
        {
            PropertyChangedEventHandler handler = (sender, e) =>
            {
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name)
                    OnSourceChanged();
            };
            // Xamarin.Forms listens through weak proxies, so a source does not keep its bindings
            // alive, but this stub holds a strong handler until Unapply or the next Apply removes
            // it.
            source.PropertyChanged += handler;
            _subscriptions.Add(() => source.PropertyChanged -= handler);
        }

        void Unsubscribe()
        {
            foreach (Action unsubscribe in _subscriptions)
                unsubscribe();
            _subscriptions.Clear();
        }

        void OnSourceChanged()
        {
            if (_pushing || !_active)
                return;
            if (UIDispatcher.IsMainThread)
                Apply();
            else
                UIDispatcher.Post(() => { if (_active) Apply(); });
        }

        static bool TryGetPart(object obj, string name, out object value)
        {
            value = null;
            try
            {
                PropertyInfo info = FindProperty(obj.GetType(), name);
                if (info != null)
                {
                    value = info.GetValue(obj);
                    return true;
                }
                // Xamarin.Forms bindings resolve properties only, but this stub also reads and
                // writes public instance fields.
                FieldInfo field = obj.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
                if (field == null)
                    return false;
                value = field.GetValue(obj);
                return true;
            }
            catch (TargetInvocationException)
            {
                return false;
            }
        }

        static Type GetPartType(object obj, string name)
            => FindProperty(obj.GetType(), name)?.PropertyType ?? obj.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance)?.FieldType;

        static void SetPart(object obj, string name, object value)
        {
            PropertyInfo info = FindProperty(obj.GetType(), name);
            if (info != null && info.SetMethod != null && info.SetMethod.IsPublic)
                info.SetValue(obj, value);
            else
                obj.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance)?.SetValue(obj, value);
        }

        static PropertyInfo FindProperty(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo info = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (info != null && info.GetIndexParameters().Length == 0)
                    return info;
            }
            foreach (Type iface in type.GetInterfaces())
            {
                PropertyInfo info = iface.GetProperty(name);
                if (info != null && info.GetIndexParameters().Length == 0)
                    return info;
            }
            return null;
        }
    }
}
