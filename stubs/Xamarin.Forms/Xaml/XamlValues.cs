// Stand-in for Xamarin.Forms.Xaml (not served here): member lookup, string conversion, markup-extension parsing and type resolution for the loader.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    // A settable thing of an object: a bindable property (also attached) and/or a CLR property.
    internal sealed class Member
    {
        public string Name;
        public BindableProperty Property;
        public PropertyInfo Clr;
        public Type Type;
        public MemberInfo ConverterHost;

        public object TargetProperty => (object)Property ?? Clr;
        public bool CanSet => (Property != null && !Property.IsReadOnly) || (Clr != null && Clr.CanWrite);

        public object Get(object target)
        {
            if (Clr != null && Clr.CanRead && Clr.DeclaringType.IsInstanceOfType(target))
                return Clr.GetValue(target);
            if (Property != null && target is BindableObject bindable)
                return bindable.GetValue(Property);
            return null;
        }
    }

    internal sealed partial class XamlContext
    {
        const BindingFlags StaticFlags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
        static readonly ConcurrentDictionary<Type, string> s_contentProperties = new ConcurrentDictionary<Type, string>();
        static readonly ConcurrentDictionary<string, object> s_converters = new ConcurrentDictionary<string, object>();

        static XamlContext()
        {
            // ResourceDictionary.Source set from XAML: resourcePath is the manifest resource the loader picked.
            ResourceDictionary.SourceLoader = (uri, resourcePath, assembly) => LoadSourceDictionary(assembly, resourcePath ?? uri.OriginalString);
        }

        internal static string ContentPropertyName(Type type)
        {
            return s_contentProperties.GetOrAdd(type, t => t.GetCustomAttribute<ContentPropertyAttribute>(true)?.Name);
        }

        internal Member FindMember(Type type, string name, IXmlLineInfo info)
        {
            var field = type.GetField(name + "Property", StaticFlags);
            var property = field?.FieldType == typeof(BindableProperty) ? (BindableProperty)field.GetValue(null) : null;
            var clr = ClrProperty(type, name);
            if (property == null && clr == null)
                throw Error($"No property, bindable property, or event found for '{name}' on {type.FullName}", info);
            return new Member { Name = name, Property = property, Clr = clr, Type = clr?.PropertyType ?? property.ReturnType, ConverterHost = clr };
        }

        static PropertyInfo ClrProperty(Type type, string name)
        {
            PropertyInfo clr = null;
            for (var t = type; t != null && clr == null; t = t.BaseType)
                clr = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            return clr;
        }

        // "Type.Prop" (attribute or property element): a member of the target when Type is its own type or a base, else an attached property.
        Member QualifiedMember(object target, XNamespace ns, string qualified, IXmlLineInfo info)
        {
            int dot = qualified.LastIndexOf('.');
            var owner = ResolveType(ns + qualified.Substring(0, dot), info);
            string name = qualified.Substring(dot + 1);
            if (owner.IsInstanceOfType(target))
                return FindMember(target.GetType(), name, info);
            var field = owner.GetField(name + "Property", StaticFlags);
            if (field == null || field.FieldType != typeof(BindableProperty))
                throw Error($"No attached bindable property {name}Property on {owner.FullName}", info);
            if (!(target is BindableObject))
                throw Error($"Attached property {qualified} set on {target.GetType().Name}, which is not a BindableObject", info);
            var property = (BindableProperty)field.GetValue(null);
            return new Member { Name = qualified, Property = property, Type = property.ReturnType, ConverterHost = owner.GetMethod("Get" + name, StaticFlags) };
        }

        // A string for a BindableProperty (Setter.Value) is converted to its type, with the converter its CLR property declares.
        object ConvertForProperty(string text, BindableProperty property, Type targetType, IXmlLineInfo info)
        {
            MemberInfo host = targetType == null ? null : ClrProperty(targetType, property.PropertyName);
            host = host ?? property.DeclaringType?.GetMethod("Get" + property.PropertyName, StaticFlags);
            return ConvertString(text, property.ReturnType, host, info);
        }

        BindableProperty ResolveBindableProperty(string text, IXmlLineInfo info)
        {
            text = text.Trim();
            Type owner;
            string name;
            int dot = text.LastIndexOf('.');
            if (dot >= 0)
            {
                owner = ResolveQualified(text.Substring(0, dot), info);
                name = text.Substring(dot + 1);
            }
            else
            {
                owner = SetterTargetType() ?? throw Error($"Cannot resolve property \"{text}\": no TargetType", info);
                name = text;
            }
            var field = owner.GetField(name + "Property", StaticFlags);
            if (field == null || field.FieldType != typeof(BindableProperty))
                throw Error($"No bindable property {name}Property on {owner.FullName}", info);
            return (BindableProperty)field.GetValue(null);
        }

        internal object Coerce(object value, Type type, MemberInfo host, IXmlLineInfo info)
        {
            if (value == null || value is BindingBase || type.IsInstanceOfType(value))
                return value;
            if (value is string text)
                return ConvertString(text, type, host, info);
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            var implicitOperator = FindImplicit(value.GetType(), value.GetType(), underlying) ?? FindImplicit(underlying, value.GetType(), underlying);
            if (implicitOperator != null)
                return implicitOperator.Invoke(null, new[] { value });
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(underlying) && !underlying.IsEnum)
                return System.Convert.ChangeType(value, underlying, CultureInfo.InvariantCulture);
            throw Error($"Cannot convert {value.GetType().FullName} to {type.FullName}", info);
        }

        static MethodInfo FindImplicit(Type host, Type from, Type to)
        {
            return host.GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(m => m.Name == "op_Implicit"
                && m.ReturnType == to && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(from));
        }

        internal object ConvertString(string text, Type type, MemberInfo host, IXmlLineInfo info)
        {
            if (type == typeof(string) || type == typeof(object))
                return text;
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                var converter = ConverterOf(host);
                if (converter == null && underlying == typeof(Type))
                    return ResolveQualified(text.Trim(), info);
                if (converter == null && underlying == typeof(BindableProperty))
                    return ResolveBindableProperty(text, info);
                converter = converter ?? ConverterOf(underlying);
                if (converter is TypeConverter formsConverter)
                    return formsConverter.ConvertFromInvariantString(text);
                if (converter is System.ComponentModel.TypeConverter systemConverter)
                    return systemConverter.ConvertFromInvariantString(text);
                if (underlying.IsEnum)
                    return Enum.Parse(underlying, text.Replace('|', ','), true);
                if (underlying == typeof(bool))
                    return bool.Parse(text.Trim());
                if (underlying.IsPrimitive || underlying == typeof(decimal))
                    return System.Convert.ChangeType(text.Trim(), underlying, CultureInfo.InvariantCulture);
                if (underlying == typeof(TimeSpan))
                    return TimeSpan.Parse(text.Trim(), CultureInfo.InvariantCulture);
                if (underlying == typeof(DateTime))
                    return DateTime.Parse(text.Trim(), CultureInfo.InvariantCulture);
                var implicitOperator = FindImplicit(underlying, typeof(string), underlying);
                if (implicitOperator != null)
                    return implicitOperator.Invoke(null, new object[] { text });
                var descriptor = TypeDescriptor.GetConverter(underlying);
                if (descriptor.GetType() != typeof(System.ComponentModel.TypeConverter) && descriptor.CanConvertFrom(typeof(string)))
                    return descriptor.ConvertFromInvariantString(text);
            }
            catch (XamlParseException)
            {
                throw;
            }
            catch (Exception e)
            {
                var inner = e is TargetInvocationException tie ? tie.InnerException : e;
                throw Error($"Cannot convert \"{text}\" into {type.FullName}: {inner.Message}", info, inner);
            }
            throw Error($"Cannot convert \"{text}\" into {type.FullName}", info);
        }

        // The [TypeConverter] (Xamarin.Forms or System.ComponentModel) declared on a property, attached getter or type.
        static object ConverterOf(MemberInfo host)
        {
            if (host == null)
                return null;
            string typeName = host.GetCustomAttribute<TypeConverterAttribute>(true)?.ConverterTypeName;
            if (string.IsNullOrEmpty(typeName) && !(host is Type t && (t.IsPrimitive || t.IsEnum || t.Assembly == typeof(object).Assembly)))
                typeName = host.GetCustomAttribute<System.ComponentModel.TypeConverterAttribute>(true)?.ConverterTypeName;
            if (string.IsNullOrEmpty(typeName))
                return null;
            return s_converters.GetOrAdd(typeName, n =>
            {
                var type = Type.GetType(n) ?? throw new XamlParseException($"TypeConverter {n} not found");
                return Activator.CreateInstance(type);
            });
        }

        // Attribute text: a markup extension "{...}" is evaluated; "{}" escapes a literal brace.
        internal object Evaluate(string text, XObject node, object target, object targetProperty)
        {
            if (text.StartsWith("{}", StringComparison.Ordinal))
                return text.Substring(2);
            if (!text.StartsWith("{", StringComparison.Ordinal))
                return text;
            int position = 0;
            var value = ParseMarkup(text, ref position, Scope(node), node, target, targetProperty);
            SkipSpaces(text, ref position);
            if (position != text.Length)
                throw Error($"Unexpected text after markup extension: \"{text.Substring(position)}\"", node);
            return value;
        }

        static XElement Scope(object node) => node as XElement ?? (node as XAttribute)?.Parent;

        object ParseMarkup(string text, ref int position, XElement scope, IXmlLineInfo info, object target, object targetProperty)
        {
            position++; // '{'
            SkipSpaces(text, ref position);
            int start = position;
            while (position < text.Length && !char.IsWhiteSpace(text[position]) && text[position] != '}' && text[position] != ',')
                position++;
            string typeName = text.Substring(start, position - start);
            var type = ResolveMarkupType(typeName, scope, info);
            var extension = Activator.CreateInstance(type);
            SkipSpaces(text, ref position);
            while (true)
            {
                if (position >= text.Length)
                    throw Error($"Markup extension \"{text}\" is not closed", info);
                if (text[position] == '}')
                {
                    position++;
                    break;
                }
                if (text[position] == ',')
                {
                    position++;
                    SkipSpaces(text, ref position);
                }
                int save = position;
                while (position < text.Length && (char.IsLetterOrDigit(text[position]) || text[position] == '_' || text[position] == '.' || text[position] == ':'))
                    position++;
                string name = text.Substring(save, position - save);
                SkipSpaces(text, ref position);
                if (name.Length > 0 && position < text.Length && text[position] == '=')
                {
                    position++;
                    SkipSpaces(text, ref position);
                }
                else
                {
                    position = save;
                    name = ContentPropertyName(type) ?? throw Error($"{type.Name} takes no positional argument", info);
                }
                var member = FindMember(type, name, info);
                object value = text[position] == '{'
                    ? ParseMarkup(text, ref position, scope, info, extension, member.TargetProperty)
                    : ReadMarkupString(text, ref position);
                Set(extension, member, Coerce(value, member.Type, member.ConverterHost, info), info);
                SkipSpaces(text, ref position);
            }
            if (extension is IMarkupExtension markup)
                return markup.ProvideValue(new XamlServiceProvider(this, target, targetProperty, scope, info));
            return extension;
        }

        // A quoted ('...' or "...") or bare value; a backslash escapes the next character.
        string ReadMarkupString(string text, ref int position)
        {
            var sb = new StringBuilder();
            char quote = text[position] == '\'' || text[position] == '"' ? text[position] : '\0';
            if (quote != '\0')
                position++;
            while (position < text.Length)
            {
                char c = text[position];
                if (quote != '\0' ? c == quote : (c == ',' || c == '}'))
                    break;
                if (c == '\\' && position + 1 < text.Length)
                    c = text[++position];
                sb.Append(c);
                position++;
            }
            if (quote != '\0')
                position++;
            return quote != '\0' ? sb.ToString() : sb.ToString().Trim();
        }

        static void SkipSpaces(string text, ref int position)
        {
            while (position < text.Length && char.IsWhiteSpace(text[position]))
                position++;
        }

        Type ResolveMarkupType(string qualified, XElement scope, IXmlLineInfo info)
        {
            var (ns, local) = SplitQualified(qualified, scope, info);
            return XamlTypeResolver.Resolve(ns, local + "Extension", _assembly)
                ?? XamlTypeResolver.Resolve(ns, local, _assembly)
                ?? throw Error($"Markup extension {qualified} not found (xmlns {ns})", info);
        }

        (string Namespace, string Local) SplitQualified(string qualified, XElement scope, IXmlLineInfo info)
        {
            int colon = qualified.IndexOf(':');
            string prefix = colon < 0 ? "" : qualified.Substring(0, colon);
            var ns = prefix.Length == 0 ? scope.GetDefaultNamespace() : scope.GetNamespaceOfPrefix(prefix);
            if (ns == null)
                throw Error($"Undeclared xmlns prefix '{prefix}' in \"{qualified}\"", info);
            return (ns.NamespaceName, qualified.Substring(colon + 1));
        }

        internal Type ResolveQualified(string qualified, IXmlLineInfo info)
        {
            var scope = Scope(info) ?? throw Error($"Cannot resolve type {qualified} here", info);
            var (ns, local) = SplitQualified(qualified, scope, info);
            return ResolveType(XName.Get(local, ns), info);
        }

        Type ResolveType(XName name, IXmlLineInfo info)
        {
            return XamlTypeResolver.Resolve(name.NamespaceName, name.LocalName, _assembly)
                ?? throw Error($"Type {name.LocalName} not found in xmlns {name.NamespaceName}", info);
        }
    }

    internal sealed class XamlServiceProvider : IServiceProvider, IProvideValueTarget, IXamlTypeResolver,
        IReferenceProvider, IProvideParentValues, IXmlLineInfoProvider
    {
        readonly XamlContext _context;
        readonly XElement _scope;

        public XamlServiceProvider(XamlContext context, object target, object targetProperty, XElement scope, IXmlLineInfo info = null)
        {
            _context = context;
            TargetObject = target;
            TargetProperty = targetProperty;
            _scope = scope;
            XmlLineInfo = info ?? scope;
        }

        public object TargetObject { get; }
        public object TargetProperty { get; }
        public IXmlLineInfo XmlLineInfo { get; }
        public IEnumerable<object> ParentObjects => _context.ParentObjects;

        public object GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;

        public object FindByName(string name) => _context.FindByName(name);

        public Type Resolve(string qualifiedTypeName, IServiceProvider serviceProvider = null)
        {
            return _context.ResolveQualified(qualifiedTypeName, (IXmlLineInfo)_scope ?? XmlLineInfo);
        }
    }

    // xmlns + element name -> CLR type.
    internal static class XamlTypeResolver
    {
        static readonly ConcurrentDictionary<(string, string, Assembly), Type> s_cache = new ConcurrentDictionary<(string, string, Assembly), Type>();

        internal static Type XamlPrimitive(string name)
        {
            switch (name)
            {
                case "String": return typeof(string);
                case "Boolean": return typeof(bool);
                case "Double": return typeof(double);
                case "Single": return typeof(float);
                case "Int32": return typeof(int);
                case "Int64": return typeof(long);
                case "Decimal": return typeof(decimal);
                case "Char": return typeof(char);
                case "Byte": return typeof(byte);
                case "Object": return typeof(object);
                case "TimeSpan": return typeof(TimeSpan);
                case "DateTime": return typeof(DateTime);
                case "Uri": return typeof(Uri);
                default: return null;
            }
        }

        public static Type Resolve(string xmlns, string name, Assembly calling)
        {
            return s_cache.GetOrAdd((xmlns, name, calling), key => Find(key.Item1, key.Item2, key.Item3));
        }

        static Type Find(string xmlns, string name, Assembly calling)
        {
            if (xmlns == XamlLoader.XamlUri && XamlPrimitive(name) != null)
                return XamlPrimitive(name);
            if (xmlns.StartsWith("clr-namespace:", StringComparison.Ordinal) || xmlns.StartsWith("using:", StringComparison.Ordinal))
            {
                string ns = null, assemblyName = null;
                foreach (var part in xmlns.Substring(xmlns.IndexOf(':') + 1).Split(';'))
                {
                    if (ns == null)
                        ns = part.Trim();
                    else if (part.Trim().StartsWith("assembly=", StringComparison.Ordinal))
                        assemblyName = part.Trim().Substring("assembly=".Length);
                }
                return FindClr(ns + "." + name, assemblyName, calling);
            }
            // URL xmlns: the CLR namespaces that [XmlnsDefinition] maps it to (Xamarin.Forms.Core and the calling assembly).
            foreach (var assembly in new[] { typeof(BindableObject).Assembly, calling }.Distinct())
                foreach (var definition in assembly.GetCustomAttributes<XmlnsDefinitionAttribute>().Where(d => d.XmlNamespace == xmlns))
                {
                    var type = definition.AssemblyName == null
                        ? assembly.GetType(definition.ClrNamespace + "." + name)
                        : FindClr(definition.ClrNamespace + "." + name, definition.AssemblyName, calling);
                    if (type != null)
                        return type;
                }
            return null;
        }

        // Stand-in assemblies may be named otherwise than the originals the XAML names: fall back to the calling assembly,
        // the loaded assemblies and the calling assembly's references.
        static Type FindClr(string fullName, string assemblyName, Assembly calling)
        {
            if (assemblyName != null)
            {
                try
                {
                    var type = Assembly.Load(new AssemblyName(assemblyName)).GetType(fullName);
                    if (type != null)
                        return type;
                }
                catch (Exception e) when (e is System.IO.FileNotFoundException || e is System.IO.FileLoadException || e is BadImageFormatException)
                {
                }
            }
            var found = calling.GetType(fullName);
            if (found != null)
                return found;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                found = assembly.GetType(fullName);
                if (found != null)
                    return found;
            }
            foreach (var reference in calling.GetReferencedAssemblies())
            {
                try
                {
                    found = Assembly.Load(reference).GetType(fullName);
                    if (found != null)
                        return found;
                }
                catch (Exception e) when (e is System.IO.FileNotFoundException || e is System.IO.FileLoadException || e is BadImageFormatException)
                {
                }
            }
            return null;
        }
    }
}
