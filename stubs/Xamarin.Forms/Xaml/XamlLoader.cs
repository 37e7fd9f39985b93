// Stand-in for Xamarin.Forms.Xaml (not served here): runtime XAML loader that fills an object from its embedded .xaml resource.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Xaml
{
    public static class Extensions
    {
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            XamlLoader.Load(view, callingType);
            return view;
        }
    }

    internal static class XamlLoader
    {
        internal const string FormsUri = "http://xamarin.com/schemas/2014/forms";
        internal const string XamlUri = "http://schemas.microsoft.com/winfx/2009/xaml";
        internal const string MarkupCompatibilityUri = "http://schemas.openxmlformats.org/markup-compatibility/2006";
        internal const string DesignUri = "http://xamarin.com/schemas/2014/forms/design";

        static readonly ConcurrentDictionary<Assembly, Dictionary<string, string>> s_resourceByClass = new ConcurrentDictionary<Assembly, Dictionary<string, string>>();
        static readonly ConcurrentDictionary<string, XDocument> s_documents = new ConcurrentDictionary<string, XDocument>();

        public static void Load(object root, Type callingType)
        {
            if (root == null)
                throw new ArgumentNullException(nameof(root));
            var assembly = callingType.Assembly;
            // The resource is found by scanning the x:Class of every embedded .xaml file, and on
            // duplicates the first resource name in ordinal order wins. Xamarin.Forms first looks
            // up the XamlResourceId attributes of the assembly and only falls back to such a scan.
            if (!ResourceMap(assembly).TryGetValue(callingType.FullName, out string resource))
                throw new XamlParseException($"No embedded .xaml resource with x:Class=\"{callingType.FullName}\" in assembly {assembly.GetName().Name}");
            LoadResource(root, assembly, resource);
        }

        internal static void LoadResource(object root, Assembly assembly, string resource)
        {
            var document = Document(assembly, resource);
            var context = new XamlContext(root, assembly, resource, null, null);
            context.LoadRoot(document.Root);
        }

        // x:Class -> manifest resource name, for every .xaml resource of the assembly.
        internal static Dictionary<string, string> ResourceMap(Assembly assembly)
        {
            return s_resourceByClass.GetOrAdd(assembly, a =>
            {
                var map = new Dictionary<string, string>();
                foreach (var name in a.GetManifestResourceNames().Where(n => n.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase)).OrderBy(n => n, StringComparer.Ordinal))
                {
                    using (var stream = a.GetManifestResourceStream(name))
                    using (var reader = XmlReader.Create(stream))
                    {
                        try
                        {
                            reader.MoveToContent();
                            string cls = reader.GetAttribute("Class", XamlUri);
                            if (cls != null && !map.ContainsKey(cls))
                                map.Add(cls, name);
                        }
                        catch (XmlException e)
                        {
                            throw new XamlParseException($"{name}: {e.Message}", new XmlLineInfo(e.LineNumber, e.LinePosition), e);
                        }
                    }
                }
                return map;
            });
        }

        internal static XDocument Document(Assembly assembly, string resource)
        {
            return s_documents.GetOrAdd(assembly.FullName + "|" + resource, _ =>
            {
                using (var stream = assembly.GetManifestResourceStream(resource))
                {
                    if (stream == null)
                        throw new XamlParseException($"Embedded resource {resource} not found in {assembly.GetName().Name}");
                    try
                    {
                        return XDocument.Load(stream, LoadOptions.SetLineInfo);
                    }
                    catch (XmlException e)
                    {
                        throw new XamlParseException($"{resource}: {e.Message}", new XmlLineInfo(e.LineNumber, e.LinePosition), e);
                    }
                }
            });
        }

        // ResourceDictionary Source="Styles.xaml": the resource by relative path, or by file name nearest to the referring file.
        internal static string FindSourceResource(Assembly assembly, string referrer, string source)
        {
            string path = source.Split('?')[0].Replace('\\', '/');
            string dotted = path.TrimStart('/').Replace('/', '.');
            string fileName = path.Substring(path.LastIndexOf('/') + 1);
            int lastDot = referrer.Length > ".xaml".Length ? referrer.LastIndexOf('.', referrer.Length - ".xaml".Length - 1) : -1;
            string folder = lastDot < 0 ? "" : referrer.Substring(0, lastDot + 1);
            var names = assembly.GetManifestResourceNames();
            if (names.Contains(folder + dotted))
                return folder + dotted;
            // This fallback belongs to the stub: it accepts any resource ending in the same file
            // name and ranks the matches by the longest name prefix they share with the referring
            // resource. Xamarin.Forms resolves Source only as a path relative to the referring
            // file.
            var candidates = names.Where(n => n.Equals(fileName, StringComparison.OrdinalIgnoreCase)
                || n.EndsWith("." + fileName, StringComparison.OrdinalIgnoreCase)).ToList();
            return candidates.OrderByDescending(n => CommonPrefix(n, referrer)).ThenBy(n => n, StringComparer.Ordinal).FirstOrDefault();
        }

        static int CommonPrefix(string a, string b)
        {
            int i = 0;
            while (i < a.Length && i < b.Length && a[i] == b[i])
                i++;
            return i;
        }

        sealed class XmlLineInfo : IXmlLineInfo
        {
            public XmlLineInfo(int line, int position)
            {
                LineNumber = line;
                LinePosition = position;
            }

            public int LineNumber { get; }
            public int LinePosition { get; }
            public bool HasLineInfo() => true;
        }
    }

    // One load of a XAML file (or of one DataTemplate's content): the objects made, the names, the enclosing objects.
    internal sealed partial class XamlContext
    {
        readonly object _root;
        readonly Assembly _assembly;
        readonly string _resource;
        readonly XamlContext _outer;
        readonly object[] _outerParents;
        readonly NameScope _nameScope = new NameScope();
        readonly Dictionary<string, object> _names = new Dictionary<string, object>();
        readonly Dictionary<XElement, object> _created = new Dictionary<XElement, object>();
        readonly HashSet<XAttribute> _consumed = new HashSet<XAttribute>();
        readonly List<object> _parents = new List<object>();
        HashSet<string> _ignorable;

        public XamlContext(object root, Assembly assembly, string resource, XamlContext outer, object[] outerParents)
        {
            _root = root;
            _assembly = assembly;
            _resource = resource;
            _outer = outer;
            _outerParents = outerParents ?? new object[0];
            _ignorable = outer?._ignorable;
        }

        public void LoadRoot(XElement element)
        {
            _ignorable = new HashSet<string> { XamlLoader.MarkupCompatibilityUri, XamlLoader.DesignUri, XNamespace.Xml.NamespaceName };
            string ignorable = (string)element.Attribute(XName.Get("Ignorable", XamlLoader.MarkupCompatibilityUri));
            foreach (var prefix in (ignorable ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var ns = element.GetNamespaceOfPrefix(prefix);
                if (ns != null)
                    _ignorable.Add(ns.NamespaceName);
            }
            if (_root is BindableObject bindable)
                NameScope.SetNameScope(bindable, _nameScope);
            Prepare(element, true);
            Fill(_root, element);
        }

        // First pass (as Xamarin.Forms does): make every object and register every x:Name, so x:Reference may point forward.
        void Prepare(XElement element, bool isRoot)
        {
            if (IsPropertyElement(element))
            {
                foreach (var child in element.Elements())
                    Prepare(child, false);
                return;
            }
            string ns = element.Name.NamespaceName, local = element.Name.LocalName;
            if (ns == XamlLoader.XamlUri || (ns == XamlLoader.FormsUri && local == "DataTemplate"))
                return;
            if (ns == XamlLoader.FormsUri && local == "OnPlatform")
            {
                var (_, chosen) = ChoosePlatform(element);
                if (chosen != null)
                    Prepare(chosen, false);
                return;
            }
            object value = isRoot ? _root : Instantiate(element);
            _created[element] = value;
            string name = (string)element.Attribute(XName.Get("Name", XamlLoader.XamlUri));
            if (name != null)
                Register(name, value, element);
            foreach (var child in element.Elements())
                if (child.Name != XName.Get("Arguments", XamlLoader.XamlUri))
                    Prepare(child, false);
        }

        void Register(string name, object value, XElement element)
        {
            if (_names.ContainsKey(name))
                throw Error($"An element with the name \"{name}\" already exists in this NameScope", element);
            _names.Add(name, value);
            _nameScope.RegisterName(name, value);
            if (value is Element e && e.StyleId == null)
                e.StyleId = name;
        }

        internal object FindByName(string name)
        {
            for (var context = this; context != null; context = context._outer)
                if (context._names.TryGetValue(name, out object value))
                    return value;
            return null;
        }

        // Innermost first: the objects being filled, then those enclosing the DataTemplate this load makes content for.
        internal IEnumerable<object> ParentObjects
        {
            get
            {
                for (int i = _parents.Count - 1; i >= 0; i--)
                    yield return _parents[i];
                foreach (var parent in _outerParents)
                    yield return parent;
            }
        }

        object Instantiate(XElement element)
        {
            var type = ResolveType(element.Name, element);
            var arguments = element.Element(XName.Get("Arguments", XamlLoader.XamlUri));
            try
            {
                if (arguments != null)
                {
                    var values = arguments.Elements().Select(CreateValue).ToArray();
                    var ctor = type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == values.Length
                        && c.GetParameters().Zip(values, (p, v) => v == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(v)).All(ok => ok));
                    if (ctor == null)
                        throw Error($"No constructor of {type.FullName} takes the x:Arguments given", element);
                    return ctor.Invoke(values);
                }
                if (type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null)
                    return Activator.CreateInstance(type);
                // Constructors such as Style(Type targetType) / DataTrigger(Type targetType) take their argument from the attribute of that name.
                foreach (var ctor in type.GetConstructors().OrderBy(c => c.GetParameters().Length))
                {
                    var parameters = ctor.GetParameters();
                    var attributes = parameters.Select(p => element.Attributes().FirstOrDefault(a => a.Name.Namespace == XNamespace.None
                        && string.Equals(a.Name.LocalName, p.Name, StringComparison.OrdinalIgnoreCase))).ToArray();
                    if (attributes.Any(a => a == null))
                        continue;
                    var values = new object[parameters.Length];
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        var raw = Evaluate(attributes[i].Value, attributes[i], null, null);
                        values[i] = Coerce(raw, parameters[i].ParameterType, null, attributes[i]);
                        _consumed.Add(attributes[i]);
                    }
                    return ctor.Invoke(values);
                }
                throw Error($"{type.FullName} has no default constructor and no x:Arguments", element);
            }
            catch (TargetInvocationException e)
            {
                throw Error($"Creating {type.FullName} failed: {e.InnerException.Message}", element, e.InnerException);
            }
        }

        // The value an object element stands for.
        object CreateValue(XElement element)
        {
            string ns = element.Name.NamespaceName, local = element.Name.LocalName;
            if (ns == XamlLoader.XamlUri)
            {
                var primitive = XamlTypeResolver.XamlPrimitive(local);
                if (primitive == null)
                    throw Error($"x:{local} is not supported as an element", element);
                return ConvertString(primitive == typeof(string) ? element.Value : element.Value.Trim(), primitive, null, element);
            }
            if (ns == XamlLoader.FormsUri && local == "DataTemplate")
            {
                // A named template (x:Name on the DataTemplate itself) is in the enclosing namescope, as in Xamarin.Forms.
                var template = MakeDataTemplate(element);
                string name = (string)element.Attribute(XName.Get("Name", XamlLoader.XamlUri));
                if (name != null)
                    Register(name, template, element);
                return template;
            }
            if (ns == XamlLoader.FormsUri && local == "OnPlatform")
                return EvaluateOnPlatform(element);

            if (!element.HasElements && !string.IsNullOrWhiteSpace(element.Value))
            {
                var type = ResolveType(element.Name, element);
                if (ContentPropertyName(type) == null)
                    return ConvertString(element.Value.Trim(), type, null, element);
            }
            if (!_created.TryGetValue(element, out object value))
            {
                value = Instantiate(element);
                _created[element] = value;
            }
            Fill(value, element);
            if (value is IMarkupExtension extension)
                return extension.ProvideValue(new XamlServiceProvider(this, null, null, element));
            return value;
        }

        void Fill(object target, XElement element)
        {
            _parents.Add(target);
            try
            {
                // Resources first, so that the element's own attributes may use them (Xamarin.Forms fills dictionaries first too).
                var children = element.Elements().Where(c => c.Name != XName.Get("Arguments", XamlLoader.XamlUri)).ToList();
                var resources = children.Where(c => IsPropertyElement(c) && c.Name.LocalName.EndsWith(".Resources", StringComparison.Ordinal)).ToList();
                foreach (var child in resources)
                    ApplyPropertyElement(target, child);

                foreach (var attribute in element.Attributes().OrderBy(a => a.Name.LocalName == "Property" ? 0 : 1))
                    ApplyAttribute(target, attribute);

                foreach (var child in children.Except(resources))
                {
                    if (IsPropertyElement(child))
                        ApplyPropertyElement(target, child);
                    else
                        AddContent(target, CreateValue(child), child);
                }

                if (!element.HasElements && !string.IsNullOrWhiteSpace(element.Value))
                {
                    string content = ContentPropertyName(target.GetType());
                    if (content == null)
                        throw Error($"{target.GetType().FullName} takes no text content", element);
                    Assign(target, FindMember(target.GetType(), content, element), element.Value.Trim(), element, null);
                }
            }
            finally
            {
                _parents.RemoveAt(_parents.Count - 1);
            }
        }

        void ApplyAttribute(object target, XAttribute attribute)
        {
            if (attribute.IsNamespaceDeclaration || _consumed.Contains(attribute))
                return;
            string ns = attribute.Name.NamespaceName, local = attribute.Name.LocalName;
            if (ns == XamlLoader.XamlUri)
            {
                if (local == "Name" || local == "Key" || local == "Class" || local == "TypeArguments" || local == "DataType" || local == "FieldModifier")
                    return;
                // This stub does not handle x:FactoryMethod, which Xamarin.Forms accepts together
                // with x:Arguments. Instantiate always calls a constructor, and the
                // x:FactoryMethod attribute itself fails here as unsupported.
                throw Error($"x:{local} is not supported", attribute);
            }
            if (_ignorable.Contains(ns))
                return;
            if (target is ResourceDictionary dictionary && local == "Source" && ns.Length == 0)
            {
                MergeSource(dictionary, attribute.Value, attribute);
                return;
            }
            Member member;
            if (local.Contains("."))
            {
                member = QualifiedMember(target, ns.Length == 0 ? attribute.Parent.GetDefaultNamespace() : attribute.Name.Namespace, local, attribute);
            }
            else
            {
                if (ns.Length != 0)
                    throw Error($"Attribute {attribute.Name} is not understood", attribute);
                var eventInfo = target.GetType().GetEvent(local);
                if (eventInfo != null)
                {
                    HookEvent(target, eventInfo, attribute.Value, attribute);
                    return;
                }
                member = FindMember(target.GetType(), local, attribute);
            }
            var value = Evaluate(attribute.Value, attribute, target, member.TargetProperty);
            // A Setter's Value is converted to the type of the property it sets, as Xamarin.Forms does.
            if (target is Setter setter && local == "Value" && value is string text && setter.Property != null)
                value = ConvertForProperty(text, setter.Property, SetterTargetType(), attribute);
            Assign(target, member, value, attribute, null);
        }

        void ApplyPropertyElement(object target, XElement element)
        {
            var member = QualifiedMember(target, element.Name.Namespace, element.Name.LocalName, element);
            if (!element.HasElements)
            {
                if (!string.IsNullOrWhiteSpace(element.Value))
                    Assign(target, member, element.Value.Trim(), element, null);
                return;
            }
            var children = element.Elements().ToList();
            // Several children of a ResourceDictionary property: each is added to it (a dictionary without x:Key is merged), as in Xamarin.Forms.
            if (children.Count > 1 && member.Get(target) is ResourceDictionary resources)
            {
                foreach (var child in children)
                    AddResource(resources, CreateValue(child), child);
                return;
            }
            foreach (var child in children)
                Assign(target, member, CreateValue(child), child, child);
        }

        // Child elements go to the [ContentProperty] (or Add of a collection, or a ResourceDictionary entry).
        void AddContent(object target, object value, XElement child)
        {
            if (target is ResourceDictionary dictionary)
            {
                AddResource(dictionary, value, child);
                return;
            }
            string content = ContentPropertyName(target.GetType());
            if (content != null)
            {
                Assign(target, FindMember(target.GetType(), content, child), value, child, child);
                return;
            }
            if (!AddToCollection(target, value, child))
                throw Error($"{target.GetType().FullName} has no content property for <{child.Name.LocalName}>", child);
        }

        void AddResource(ResourceDictionary dictionary, object value, XElement child)
        {
            string key = (string)child.Attribute(XName.Get("Key", XamlLoader.XamlUri));
            if (key != null)
                dictionary.Add(key, value);
            else if (value is Style style)
                dictionary.Add(style);
            else if (value is ResourceDictionary merged)
                dictionary.MergedDictionaries.Add(merged);
            else
                throw Error($"Resources in ResourceDictionary require a x:Key attribute (<{child.Name.LocalName}>)", child);
        }

        // Sets the member, or adds to the collection (or ResourceDictionary) it holds when the value is an item of it.
        // valueElement: the element the value was made from (null for attribute and text values).
        void Assign(object target, Member member, object value, IXmlLineInfo info, XElement valueElement)
        {
            if (valueElement == null)
            {
                Set(target, member, Coerce(value, member.Type, member.ConverterHost, info), info);
                return;
            }
            bool keyed = valueElement.Attribute(XName.Get("Key", XamlLoader.XamlUri)) != null;
            bool fits = value == null || member.Type.IsInstanceOfType(value) || (value is BindingBase && member.Property != null);
            if (fits && !keyed && member.CanSet)
            {
                Set(target, member, value, info);
                return;
            }
            var current = member.Get(target);
            if (current is ResourceDictionary dictionary)
            {
                AddResource(dictionary, value, valueElement);
                return;
            }
            if (current != null && AddToCollection(current, value, info))
                return;
            if (!member.CanSet)
                throw Error($"Cannot add {value?.GetType().Name ?? "null"} to {member.Name}", info);
            Set(target, member, Coerce(value, member.Type, member.ConverterHost, info), info);
        }

        void Set(object target, Member member, object value, IXmlLineInfo info)
        {
            try
            {
                if (member.Property != null && target is BindableObject bindable)
                {
                    if (value is BindingBase binding && !typeof(BindingBase).IsAssignableFrom(member.Type))
                        bindable.SetBinding(member.Property, binding);
                    else if (!member.Property.IsReadOnly)
                        bindable.SetValue(member.Property, value);
                    else if (member.Clr != null && member.Clr.CanWrite)
                        member.Clr.SetValue(target, value);
                    else
                        throw Error($"Property {member.Name} is read-only", info);
                    return;
                }
                if (value is BindingBase && !typeof(BindingBase).IsAssignableFrom(member.Type))
                    throw Error($"Cannot bind {member.Name}: it is not a bindable property", info);
                if (member.Clr == null || !member.Clr.CanWrite)
                    throw Error($"Property {member.Name} of {target.GetType().FullName} cannot be set", info);
                member.Clr.SetValue(target, value);
            }
            catch (TargetInvocationException e)
            {
                throw Error($"Setting {member.Name} failed: {e.InnerException.Message}", info, e.InnerException);
            }
            catch (Exception e) when (!(e is XamlParseException))
            {
                throw Error($"Setting {member.Name} failed: {e.Message}", info, e);
            }
        }

        bool AddToCollection(object collection, object value, IXmlLineInfo info)
        {
            var type = collection.GetType();
            foreach (var iface in type.GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>)))
            {
                var item = iface.GetGenericArguments()[0];
                if (value == null ? !item.IsValueType : item.IsInstanceOfType(value))
                {
                    Invoke(iface.GetMethod("Add"), collection, value, info);
                    return true;
                }
            }
            if (collection is IList list && !(collection is Array))
            {
                list.Add(value);
                return true;
            }
            var add = type.GetMethods().FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            if (add == null)
                return false;
            Invoke(add, collection, value, info);
            return true;
        }

        void Invoke(MethodInfo method, object target, object argument, IXmlLineInfo info)
        {
            try
            {
                method.Invoke(target, new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                throw Error($"Adding to {target.GetType().Name} failed: {e.InnerException.Message}", info, e.InnerException);
            }
        }

        void HookEvent(object target, EventInfo eventInfo, string handlerName, XAttribute attribute)
        {
            MethodInfo method = null;
            for (var type = _root.GetType(); type != null && method == null; type = type.BaseType)
                method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == handlerName);
            if (method == null)
                throw Error($"No method {handlerName} found on type {_root.GetType().FullName} for event {eventInfo.Name}", attribute);
            var handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, _root, method, false);
            if (handler == null)
                throw Error($"Method {handlerName} does not match event {eventInfo.Name} ({eventInfo.EventHandlerType.Name})", attribute);
            eventInfo.AddEventHandler(target, handler);
        }

        // <ResourceDictionary Source="Styles.xaml"/>: the file (an instance of its x:Class if it has one) becomes the merged instance.
        void MergeSource(ResourceDictionary dictionary, string source, XAttribute attribute)
        {
            string resource = XamlLoader.FindSourceResource(_assembly, _resource, source)
                ?? throw Error($"ResourceDictionary Source \"{source}\": no such embedded .xaml in {_assembly.GetName().Name}", attribute);
            try
            {
                dictionary.SetAndLoadSource(new Uri(source, UriKind.RelativeOrAbsolute), resource, _assembly, attribute);
            }
            catch (Exception e) when (!(e is XamlParseException))
            {
                var inner = e is TargetInvocationException tie ? tie.InnerException : e;
                throw Error($"Loading ResourceDictionary Source \"{source}\" failed: {inner.Message}", attribute, inner);
            }
        }

        static ResourceDictionary LoadSourceDictionary(Assembly assembly, string resource)
        {
            if (assembly == null)
                throw new XamlParseException($"ResourceDictionary Source {resource}: set it from XAML (the assembly is unknown)");
            if (!assembly.GetManifestResourceNames().Contains(resource))
                resource = XamlLoader.FindSourceResource(assembly, "", resource)
                    ?? throw new XamlParseException($"ResourceDictionary Source {resource}: no such embedded .xaml in {assembly.GetName().Name}");
            string cls = XamlLoader.ResourceMap(assembly).FirstOrDefault(p => p.Value == resource).Key;
            if (cls != null)
            {
                var type = assembly.GetType(cls) ?? throw new XamlParseException($"Type {cls} of {resource} not found");
                return (ResourceDictionary)Activator.CreateInstance(type);
            }
            var loaded = new ResourceDictionary();
            XamlLoader.LoadResource(loaded, assembly, resource);
            return loaded;
        }

        // DataTemplate content is made anew for each item, with its own namescope.
        DataTemplate MakeDataTemplate(XElement element)
        {
            var content = element.Elements().ToList();
            if (content.Count != 1)
                throw Error("A DataTemplate must have exactly one child element", element);
            var parents = ParentObjects.ToArray();
            var outer = this;
            return new DataTemplate(() =>
            {
                var context = new XamlContext(outer._root, outer._assembly, outer._resource, outer, parents);
                context.Prepare(content[0], false);
                var value = context.CreateValue(content[0]);
                if (value is BindableObject bindable)
                    NameScope.SetNameScope(bindable, context._nameScope);
                return value;
            });
        }

        // <OnPlatform x:TypeArguments="T" Android="..." .../> or with <On Platform="Android" Value="..."/>: only the chosen value is made.
        (XAttribute Attribute, XElement Element) ChoosePlatform(XElement element)
        {
            string platform = Device.RuntimePlatform;
            foreach (var on in element.Elements(XName.Get("On", XamlLoader.FormsUri)))
            {
                var platforms = ((string)on.Attribute("Platform") ?? "").Split(',').Select(p => p.Trim());
                if (!platforms.Contains(platform))
                    continue;
                var valueAttribute = on.Attribute("Value");
                if (valueAttribute != null)
                    return (valueAttribute, null);
                return (null, on.Elements().FirstOrDefault());
            }
            var attribute = element.Attribute(platform) ?? element.Attribute("Default");
            return (attribute, null);
        }

        object EvaluateOnPlatform(XElement element)
        {
            string typeArguments = (string)element.Attribute(XName.Get("TypeArguments", XamlLoader.XamlUri))
                ?? throw Error("OnPlatform needs x:TypeArguments", element);
            var type = ResolveQualified(typeArguments.Trim(), element);
            var (attribute, chosen) = ChoosePlatform(element);
            object value = null;
            if (attribute != null)
                value = Evaluate(attribute.Value, attribute, null, null);
            else if (chosen != null)
                value = CreateValue(chosen);
            else
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            return Coerce(value, type, null, (IXmlLineInfo)attribute ?? chosen);
        }

        Type SetterTargetType()
        {
            foreach (var parent in ParentObjects)
            {
                if (parent is Setter)
                    continue;
                var property = parent.GetType().GetProperty("TargetType", typeof(Type));
                if (property != null && property.GetValue(parent) is Type type)
                    return type;
            }
            return null;
        }

        static bool IsPropertyElement(XElement element) => element.Name.LocalName.Contains(".");

        internal XamlParseException Error(string message, IXmlLineInfo info, Exception inner = null)
        {
            return new XamlParseException($"{_resource}: {message}", info, inner);
        }
    }
}
