// Stand-in for Xamarin.Forms (not served here): TypeConverter, TypeConverterAttribute and the string converters XAML needs.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    public abstract class TypeConverter
    {
        public virtual object ConvertFromInvariantString(string value) => throw new NotSupportedException();

        protected static string[] SplitList(string value) =>
            value.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToArray();

        protected static double ParseDouble(string s) => double.Parse(s.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture);

        protected static string StripPrefix(string value, string prefix)
        {
            value = value.Trim();
            return value.StartsWith(prefix + ".", StringComparison.Ordinal) ? value.Substring(prefix.Length + 1) : value;
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Delegate)]
    public sealed class TypeConverterAttribute : Attribute
    {
        public static readonly TypeConverterAttribute Default = new TypeConverterAttribute();

        public TypeConverterAttribute()
        {
            ConverterTypeName = "";
        }

        public TypeConverterAttribute(string typeName)
        {
            ConverterTypeName = typeName;
        }

        public TypeConverterAttribute(Type type)
        {
            ConverterTypeName = type.AssemblyQualifiedName;
            ConverterType = type;
        }

        public string ConverterTypeName { get; }
        internal Type ConverterType { get; }
    }

    public sealed class ColorTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (value == null)
                throw new InvalidOperationException("Cannot convert null into Color");
            value = StripPrefix(value, "Color");
            // Only hex strings, Default and the names of public static Color fields are read here;
            // unlike Xamarin.Forms, which also parses forms such as rgb(...), rgba(...), hsl(...)
            // and hsla(...), such strings reach the exception below.
            if (value.StartsWith("#", StringComparison.Ordinal))
                return Color.FromHex(value);
            if (value.Equals("Default", StringComparison.OrdinalIgnoreCase))
                return Color.Default;
            FieldInfo field = typeof(Color).GetFields(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(f => f.FieldType == typeof(Color) && string.Equals(f.Name, value, StringComparison.OrdinalIgnoreCase));
            if (field != null)
                return (Color)field.GetValue(null);
            throw new InvalidOperationException($"Cannot convert \"{value}\" into Color");
        }
    }

    public sealed class ThicknessTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (value != null)
            {
                string[] parts = SplitList(value);
                switch (parts.Length)
                {
                    case 1:
                        return new Thickness(ParseDouble(parts[0]));
                    case 2:
                        return new Thickness(ParseDouble(parts[0]), ParseDouble(parts[1]));
                    case 4:
                        return new Thickness(ParseDouble(parts[0]), ParseDouble(parts[1]), ParseDouble(parts[2]), ParseDouble(parts[3]));
                }
            }
            throw new InvalidOperationException($"Cannot convert \"{value}\" into Thickness");
        }
    }

    public sealed class GridLengthTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (value == null)
                return null;
            value = value.Trim();
            if (value.Equals("auto", StringComparison.OrdinalIgnoreCase))
                return GridLength.Auto;
            if (value == "*")
                return new GridLength(1, GridUnitType.Star);
            if (value.EndsWith("*", StringComparison.Ordinal))
                return new GridLength(ParseDouble(value.Substring(0, value.Length - 1)), GridUnitType.Star);
            if (double.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out double length))
                return new GridLength(length);
            throw new FormatException($"Cannot convert \"{value}\" into GridLength");
        }
    }

    public sealed class RowDefinitionCollectionTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var converter = new GridLengthTypeConverter();
            var result = new RowDefinitionCollection();
            // A null value fails at Split with a NullReferenceException in this stub, where
            // Xamarin.Forms checks for null and throws InvalidOperationException.
            foreach (string part in value.Split(','))
                result.Add(new RowDefinition { Height = (GridLength)converter.ConvertFromInvariantString(part) });
            return result;
        }
    }

    public sealed class ColumnDefinitionCollectionTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var converter = new GridLengthTypeConverter();
            var result = new ColumnDefinitionCollection();
            // As with rows, a null value fails at Split with a NullReferenceException here instead
            // of the InvalidOperationException Xamarin.Forms throws.
            foreach (string part in value.Split(','))
                result.Add(new ColumnDefinition { Width = (GridLength)converter.ConvertFromInvariantString(part) });
            return result;
        }
    }

    public sealed class LayoutOptionsConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (value != null)
            {
                FieldInfo field = typeof(LayoutOptions).GetField(StripPrefix(value, "LayoutOptions"), BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
                if (field != null)
                    return field.GetValue(null);
            }
            throw new InvalidOperationException($"Cannot convert \"{value}\" into LayoutOptions");
        }
    }

    public sealed class FontSizeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (value != null)
            {
                value = value.Trim();
                if (double.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out double size))
                    return size;
                if (Enum.TryParse(StripPrefix(value, "NamedSize"), true, out NamedSize named))
                    return Device.GetNamedSize(named, typeof(Label));
            }
            throw new InvalidOperationException($"Cannot convert \"{value}\" into font size");
        }
    }

    public sealed class FontAttributesConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            FontAttributes result = FontAttributes.None;
            if (string.IsNullOrWhiteSpace(value))
                return result;
            foreach (string part in value.Split(new[] { ',', '|', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (!Enum.TryParse(StripPrefix(part, "FontAttributes"), true, out FontAttributes attribute))
                    throw new InvalidOperationException($"Cannot convert \"{value}\" into FontAttributes");
                result |= attribute;
            }
            return result;
        }
    }

    public sealed class TextDecorationConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            TextDecorations result = TextDecorations.None;
            if (string.IsNullOrWhiteSpace(value))
                return result;
            foreach (string part in value.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string name = part.Trim().Equals("line-through", StringComparison.OrdinalIgnoreCase) ? "Strikethrough" : part;
                if (!Enum.TryParse(StripPrefix(name, "TextDecorations"), true, out TextDecorations decoration))
                    throw new InvalidOperationException($"Cannot convert \"{value}\" into TextDecorations");
                result |= decoration;
            }
            return result;
        }
    }

    public sealed class TextAlignmentConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (value != null)
            {
                string name = StripPrefix(value, "TextAlignment");
                if (name.Equals("left", StringComparison.OrdinalIgnoreCase))
                    return TextAlignment.Start;
                if (name.Equals("right", StringComparison.OrdinalIgnoreCase))
                    return TextAlignment.End;
                if (name.Equals("middle", StringComparison.OrdinalIgnoreCase))
                    return TextAlignment.Center;
                if (Enum.TryParse(name, true, out TextAlignment alignment))
                    return alignment;
            }
            throw new InvalidOperationException($"Cannot convert \"{value}\" into TextAlignment");
        }
    }

    public sealed class KeyboardTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (value != null)
            {
                PropertyInfo property = typeof(Keyboard).GetProperty(StripPrefix(value, "Keyboard"), BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
                if (property != null && property.PropertyType == typeof(Keyboard))
                    return property.GetValue(null);
            }
            throw new InvalidOperationException($"Cannot convert \"{value}\" into Keyboard");
        }
    }

    public sealed class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (value == null)
                throw new InvalidOperationException("Cannot convert null into ImageSource");
            return Uri.TryCreate(value, UriKind.Absolute, out Uri uri) && uri.Scheme != "file" ? ImageSource.FromUri(uri) : ImageSource.FromFile(value);
        }
    }

    public sealed class UriTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value) => string.IsNullOrWhiteSpace(value) ? null : new Uri(value, UriKind.RelativeOrAbsolute);
    }

    // AbsoluteLayout.LayoutBounds: "x, y, width, height" where width and height may be "AutoSize".
    public sealed class BoundsTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            string[] parts = (value ?? "").Split(',').Select(s => s.Trim()).ToArray();
            double Size(string s) => s.Equals("AutoSize", StringComparison.OrdinalIgnoreCase) ? AbsoluteLayout.AutoSize : ParseDouble(s);
            if (parts.Length == 2)
                return new Rectangle(ParseDouble(parts[0]), ParseDouble(parts[1]), AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize);
            if (parts.Length == 4)
                return new Rectangle(ParseDouble(parts[0]), ParseDouble(parts[1]), Size(parts[2]), Size(parts[3]));
            throw new InvalidOperationException($"Cannot convert \"{value}\" into Rectangle");
        }
    }
}

namespace Xamarin.Forms.Internals
{
    // Converts a value to a property's type the way XAML and bindings do: type converters, enums, numbers, implicit operators.
    public static class ValueConverter
    {
        public static TypeConverter GetTypeConverter(Type type)
        {
            var attribute = type.GetCustomAttribute<Xamarin.Forms.TypeConverterAttribute>();
            Type converterType = attribute?.ConverterType ?? (attribute != null ? Type.GetType(attribute.ConverterTypeName) : null);
            if (converterType == null && type == typeof(Uri))
                converterType = typeof(Xamarin.Forms.UriTypeConverter);
            return converterType != null ? Activator.CreateInstance(converterType) as TypeConverter : null;
        }

        public static object ConvertTo(object value, Type type)
        {
            if (type == null || type == typeof(object) || value == null)
                return value;
            if (type.IsInstanceOfType(value))
                return value;
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
                type = underlying;
            if (type.IsInstanceOfType(value))
                return value;
            if (type == typeof(string))
                return value is IFormattable f ? f.ToString(null, CultureInfo.CurrentCulture) : value.ToString();
            if (value is string s)
            {
                TypeConverter converter = GetTypeConverter(type);
                if (converter != null)
                    return converter.ConvertFromInvariantString(s);
                if (type.IsEnum)
                    return Enum.Parse(type, s.Contains('.') && !char.IsDigit(s[0]) ? s.Substring(s.LastIndexOf('.') + 1) : s, true);
                if (type == typeof(TimeSpan))
                    return TimeSpan.Parse(s, CultureInfo.InvariantCulture);
                if (type == typeof(Guid))
                    return Guid.Parse(s);
            }
            MethodInfo implicitOperator = FindImplicit(type, value.GetType(), type) ?? FindImplicit(value.GetType(), value.GetType(), type);
            if (implicitOperator != null)
                return implicitOperator.Invoke(null, new[] { value });
            if (type.IsEnum && value is IConvertible)
                return Enum.ToObject(type, value);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
            {
                try
                {
                    return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                    return value;
                }
            }
            return value;
        }

        static MethodInfo FindImplicit(Type host, Type from, Type to)
        {
            foreach (MethodInfo method in host.GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                if (method.Name != "op_Implicit" || method.ReturnType != to)
                    continue;
                ParameterInfo[] parameters = method.GetParameters();
                if (parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(from))
                    return method;
            }
            return null;
        }
    }
}
