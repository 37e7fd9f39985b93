// Stand-in for Xamarin.Forms.Xaml (not served here): the markup extensions the app's XAML uses.
using System;
using System.Reflection;

namespace Xamarin.Forms.Xaml
{
    [ContentProperty(nameof(Path))]
    public sealed class BindingExtension : IMarkupExtension<BindingBase>
    {
        public string Path { get; set; } = ".";
        public BindingMode Mode { get; set; } = BindingMode.Default;
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public string StringFormat { get; set; }
        public object Source { get; set; }

        public BindingBase ProvideValue(IServiceProvider serviceProvider)
        {
            return new Binding(Path, Mode, Converter, ConverterParameter, StringFormat, Source);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    [ContentProperty(nameof(Key))]
    public sealed class StaticResourceExtension : IMarkupExtension
    {
        public string Key { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Key == null)
                throw new XamlParseException("StaticResource: you must specify a Key", LineInfo(serviceProvider));
            var parents = serviceProvider?.GetService(typeof(IProvideParentValues)) as IProvideParentValues;
            if (parents != null)
            {
                foreach (var parent in parents.ParentObjects)
                {
                    var resources = parent as ResourceDictionary ?? (parent as VisualElement)?.Resources ?? (parent as Application)?.Resources;
                    if (resources != null && resources.TryGetValue(Key, out object value))
                        return value;
                }
            }
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(Key, out object appValue))
                return appValue;
            throw new XamlParseException($"StaticResource not found for key {Key}", LineInfo(serviceProvider));
        }

        internal static System.Xml.IXmlLineInfo LineInfo(IServiceProvider serviceProvider)
        {
            return (serviceProvider?.GetService(typeof(IXmlLineInfoProvider)) as IXmlLineInfoProvider)?.XmlLineInfo;
        }
    }

    // The objects that enclose the value being made, innermost first (the loader provides it).
    internal interface IProvideParentValues
    {
        System.Collections.Generic.IEnumerable<object> ParentObjects { get; }
    }

    [ContentProperty(nameof(Name))]
    public sealed class ReferenceExtension : IMarkupExtension
    {
        public string Name { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var provider = serviceProvider?.GetService(typeof(IReferenceProvider)) as IReferenceProvider;
            var value = provider?.FindByName(Name);
            if (value == null)
                throw new XamlParseException($"Can not find the object referenced by `{Name}`", StaticResourceExtension.LineInfo(serviceProvider));
            return value;
        }
    }

    [ContentProperty(nameof(Member))]
    public sealed class StaticExtension : IMarkupExtension
    {
        public string Member { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var resolver = serviceProvider?.GetService(typeof(IXamlTypeResolver)) as IXamlTypeResolver;
            int dot = Member == null ? -1 : Member.LastIndexOf('.');
            if (resolver == null || dot < 0)
                throw new XamlParseException($"x:Static: cannot read member '{Member}'", StaticResourceExtension.LineInfo(serviceProvider));
            var type = resolver.Resolve(Member.Substring(0, dot), serviceProvider);
            string name = Member.Substring(dot + 1);
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            var field = type.GetField(name, flags);
            if (field != null)
                return field.GetValue(null);
            var property = type.GetProperty(name, flags);
            if (property != null)
                return property.GetValue(null);
            throw new XamlParseException($"x:Static: no static member {name} on {type.FullName}", StaticResourceExtension.LineInfo(serviceProvider));
        }
    }

    [ContentProperty(nameof(TypeName))]
    public sealed class TypeExtension : IMarkupExtension<Type>
    {
        public string TypeName { get; set; }

        public Type ProvideValue(IServiceProvider serviceProvider)
        {
            var resolver = serviceProvider?.GetService(typeof(IXamlTypeResolver)) as IXamlTypeResolver;
            if (resolver == null || string.IsNullOrEmpty(TypeName))
                throw new XamlParseException("x:Type: TypeName missing", StaticResourceExtension.LineInfo(serviceProvider));
            return resolver.Resolve(TypeName, serviceProvider);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    public sealed class OnPlatformExtension : IMarkupExtension
    {
        public object Default { get; set; }
        public object Android { get; set; }
        public object iOS { get; set; }
        public object UWP { get; set; }
        public object macOS { get; set; }
        public object GTK { get; set; }
        public object Tizen { get; set; }
        public object WPF { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            object value;
            switch (Device.RuntimePlatform)
            {
                case "Android": value = Android; break;
                case "iOS": value = iOS; break;
                case "UWP": value = UWP; break;
                case "macOS": value = macOS; break;
                case "GTK": value = GTK; break;
                case "Tizen": value = Tizen; break;
                case "WPF": value = WPF; break;
                default: value = null; break;
            }
            // The chosen value is returned as written, so text stays a string. Xamarin.Forms
            // converts it to the type of the target property, through its Converter property when
            // one is set, and this stub has no such property.
            return value ?? Default ?? TargetDefault(serviceProvider);
        }

        // With no value for this platform and no Default, the target keeps its default value.
        internal static object TargetDefault(IServiceProvider serviceProvider)
        {
            var target = serviceProvider?.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            if (target?.TargetProperty is BindableProperty bp)
                return bp.DefaultValue;
            if (target?.TargetProperty is PropertyInfo pi && pi.PropertyType.IsValueType)
                return Activator.CreateInstance(pi.PropertyType);
            return null;
        }
    }

    public sealed class OnIdiomExtension : IMarkupExtension
    {
        public object Default { get; set; }
        public object Phone { get; set; }
        public object Tablet { get; set; }
        public object Desktop { get; set; }
        public object TV { get; set; }
        public object Watch { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            object value;
            switch (Device.Idiom)
            {
                case TargetIdiom.Phone: value = Phone; break;
                case TargetIdiom.Tablet: value = Tablet; break;
                case TargetIdiom.Desktop: value = Desktop; break;
                case TargetIdiom.TV: value = TV; break;
                case TargetIdiom.Watch: value = Watch; break;
                default: value = null; break;
            }
            // As with OnPlatform, the value is not converted to the type of the target property
            // here, unlike in Xamarin.Forms.
            return value ?? Default ?? OnPlatformExtension.TargetDefault(serviceProvider);
        }
    }
}
