// Build-time stand-in for the Xamarin.Forms XAML generator (XamlG): emits InitializeComponent and the x:Name fields per .xaml.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Text;

namespace Xamarin.Forms.Build
{
    [Generator(LanguageNames.CSharp)]
    public sealed class XamlGenerator : IIncrementalGenerator
    {
        const string FormsUri = "http://xamarin.com/schemas/2014/forms";
        const string XamlUri = "http://schemas.microsoft.com/winfx/2009/xaml";

        static readonly DiagnosticDescriptor ParseError = new DiagnosticDescriptor(
            "XFB001", "XAML cannot be read", "{0}", "Xamarin.Forms.Build", DiagnosticSeverity.Error, true);
        static readonly DiagnosticDescriptor DuplicateClass = new DiagnosticDescriptor(
            "XFB002", "Two XAML files declare one x:Class", "x:Class '{0}' is declared again in '{1}'; only '{2}' is generated",
            "Xamarin.Forms.Build", DiagnosticSeverity.Warning, true);
        static readonly DiagnosticDescriptor UnknownType = new DiagnosticDescriptor(
            "XFB003", "XAML element type not found", "{0}({1}): type '{2}' of x:Name '{3}' is not in the compilation",
            "Xamarin.Forms.Build", DiagnosticSeverity.Warning, true);

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            var files = context.AdditionalTextsProvider
                .Where(f => f.Path.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase))
                .Select((f, ct) => Parse(f.Path, f.GetText(ct)?.ToString()));
            context.RegisterSourceOutput(files.Collect().Combine(context.CompilationProvider), Emit);
        }

        sealed class NamedElement
        {
            public string Name;
            public string TypeNamespace;   // CLR namespace, or null when the xmlns cannot be mapped
            public string TypeName;
            public string[] TypeArguments; // CLR full names of x:TypeArguments, or null
            public int Line;
        }

        sealed class XamlFile
        {
            public string Path;
            public string ClassName;
            public string Error;
            public List<NamedElement> Names = new List<NamedElement>();
        }

        static XamlFile Parse(string path, string text)
        {
            var file = new XamlFile { Path = path };
            if (text == null)
            {
                file.Error = "cannot read " + path;
                return file;
            }
            try
            {
                var doc = XDocument.Parse(text, LoadOptions.SetLineInfo);
                file.ClassName = (string)doc.Root.Attribute(XName.Get("Class", XamlUri));
                Collect(doc.Root, file);
            }
            catch (XmlException e)
            {
                file.Error = path + "(" + e.LineNumber + "): " + e.Message;
            }
            catch (FormatException e)
            {
                file.Error = path + ": " + e.Message;
            }
            return file;
        }

        static void Collect(XElement element, XamlFile file)
        {
            bool propertyElement = element.Name.LocalName.Contains(".");
            if (!propertyElement)
            {
                string name = (string)element.Attribute(XName.Get("Name", XamlUri));
                if (name != null)
                {
                    var named = new NamedElement { Name = name, Line = ((IXmlLineInfo)element).LineNumber };
                    named.TypeNamespace = ClrNamespace(element.Name.NamespaceName, out named.TypeName, element.Name.LocalName);
                    string args = (string)element.Attribute(XName.Get("TypeArguments", XamlUri));
                    if (args != null)
                        named.TypeArguments = args.Split(',').Select(a => TypeArgument(element, a.Trim())).ToArray();
                    file.Names.Add(named);
                }
                // Templates have their own namescope: their names get no field.
                if (element.Name.NamespaceName == FormsUri
                    && (element.Name.LocalName == "DataTemplate" || element.Name.LocalName == "ControlTemplate"))
                    return;
            }
            foreach (var child in element.Elements())
                Collect(child, file);
        }

        // Maps an xmlns to a CLR namespace; typeName receives the CLR type name for the element's local name.
        static string ClrNamespace(string xmlns, out string typeName, string localName)
        {
            typeName = localName;
            if (xmlns == FormsUri)
                return "Xamarin.Forms";
            if (xmlns == XamlUri)
            {
                typeName = XamlPrimitive(localName);
                return typeName == null ? null : "System";
            }
            if (xmlns.StartsWith("clr-namespace:", StringComparison.Ordinal) || xmlns.StartsWith("using:", StringComparison.Ordinal))
            {
                string ns = xmlns.Substring(xmlns.IndexOf(':') + 1);
                int semi = ns.IndexOf(';');
                return (semi >= 0 ? ns.Substring(0, semi) : ns).Trim();
            }
            return null;
        }

        static string XamlPrimitive(string name)
        {
            switch (name)
            {
                case "String": return "String";
                case "Boolean": return "Boolean";
                case "Double": return "Double";
                case "Int32": return "Int32";
                case "Object": return "Object";
                case "Char": return "Char";
                case "Single": return "Single";
                case "Int64": return "Int64";
                case "Decimal": return "Decimal";
                case "DateTime": return "DateTime";
                case "TimeSpan": return "TimeSpan";
                case "Byte": return "Byte";
                default: return null;
            }
        }

        static string TypeArgument(XElement scope, string qualified)
        {
            int colon = qualified.IndexOf(':');
            string prefix = colon < 0 ? "" : qualified.Substring(0, colon);
            string local = qualified.Substring(colon + 1);
            var ns = prefix.Length == 0 ? scope.GetDefaultNamespace() : scope.GetNamespaceOfPrefix(prefix);
            if (ns == null)
                throw new FormatException("unknown xmlns prefix '" + prefix + "' in x:TypeArguments");
            string clr = ClrNamespace(ns.NamespaceName, out string typeName, local);
            return clr == null ? "System.Object" : clr + "." + typeName;
        }

        static void Emit(SourceProductionContext context, (ImmutableArray<XamlFile> Files, Compilation Compilation) input)
        {
            var seen = new Dictionary<string, string>();
            foreach (var file in input.Files.OrderBy(f => f.Path, StringComparer.Ordinal))
            {
                context.CancellationToken.ThrowIfCancellationRequested();
                if (file.Error != null)
                {
                    context.ReportDiagnostic(Diagnostic.Create(ParseError, Location.None, file.Error));
                    continue;
                }
                if (string.IsNullOrEmpty(file.ClassName))
                    continue;
                if (seen.TryGetValue(file.ClassName, out string first))
                {
                    context.ReportDiagnostic(Diagnostic.Create(DuplicateClass, Location.None, file.ClassName, file.Path, first));
                    continue;
                }
                seen.Add(file.ClassName, file.Path);
                string source = Generate(context, file, input.Compilation);
                context.AddSource(file.ClassName + ".xaml.g.cs", SourceText.From(source, Encoding.UTF8));
            }
        }

        static string Generate(SourceProductionContext context, XamlFile file, Compilation compilation)
        {
            int dot = file.ClassName.LastIndexOf('.');
            string ns = dot < 0 ? null : file.ClassName.Substring(0, dot);
            string cls = file.ClassName.Substring(dot + 1);
            var existing = compilation.GetTypeByMetadataName(file.ClassName);

            var sb = new StringBuilder();
            sb.AppendLine("// <auto-generated/> by Xamarin.Forms.Build from " + System.IO.Path.GetFileName(file.Path));
            sb.AppendLine("#nullable disable");
            if (ns != null)
                sb.Append("namespace ").AppendLine(ns).AppendLine("{");
            sb.Append("    partial class ").AppendLine(cls).AppendLine("    {");

            // A name the code-behind already declares gets no field (CS0102); a writable instance field of that name is still assigned.
            var fields = new List<(string Name, string Type)>();
            var assigned = new List<(string Name, string Type)>();
            foreach (var named in file.Names)
            {
                if (fields.Any(f => f.Name == named.Name) || assigned.Any(f => f.Name == named.Name))
                    continue;
                var members = existing?.GetMembers(named.Name) ?? ImmutableArray<ISymbol>.Empty;
                if (members.Length == 0)
                    fields.Add((named.Name, ResolveType(context, file, named, compilation)));
                else if (members[0] is IFieldSymbol field && !field.IsStatic && !field.IsReadOnly && !field.IsConst)
                    assigned.Add((named.Name, field.Type.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat)));
            }
            foreach (var field in fields)
                sb.Append("        private ").Append(field.Type).Append(' ').Append(field.Name).AppendLine(";");

            bool hasInit = existing != null && existing.GetMembers("InitializeComponent")
                .OfType<IMethodSymbol>().Any(m => m.Parameters.Length == 0);
            if (!hasInit)
            {
                string self = "global::" + file.ClassName;
                sb.AppendLine();
                sb.AppendLine("        private void InitializeComponent()");
                sb.AppendLine("        {");
                sb.Append("            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(").Append(self).AppendLine("));");
                foreach (var field in fields.Concat(assigned))
                    sb.Append("            ").Append(field.Name).Append(" = global::Xamarin.Forms.NameScopeExtensions.FindByName<")
                      .Append(field.Type).Append(">(this, \"").Append(field.Name).AppendLine("\");");
                sb.AppendLine("        }");
            }
            sb.AppendLine("    }");
            if (ns != null)
                sb.AppendLine("}");
            return sb.ToString();
        }

        static string ResolveType(SourceProductionContext context, XamlFile file, NamedElement named, Compilation compilation)
        {
            if (named.TypeNamespace == null)
                return "global::System.Object";
            string metadataName = named.TypeNamespace + "." + named.TypeName;
            if (named.TypeArguments != null)
                metadataName += "`" + named.TypeArguments.Length;
            var symbol = compilation.GetTypeByMetadataName(metadataName);
            if (symbol == null && named.TypeNamespace == "Xamarin.Forms")
                symbol = compilation.GetTypeByMetadataName("Xamarin.Forms.Xaml." + named.TypeName);
            if (symbol == null)
            {
                context.ReportDiagnostic(Diagnostic.Create(UnknownType, Location.None, file.Path, named.Line, metadataName, named.Name));
                string plain = "global::" + named.TypeNamespace + "." + named.TypeName;
                return named.TypeArguments == null ? plain
                    : plain + "<" + string.Join(", ", named.TypeArguments.Select(a => "global::" + a)) + ">";
            }
            string name = symbol.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat);
            if (named.TypeArguments != null)
            {
                int lt = name.IndexOf('<');
                name = (lt < 0 ? name : name.Substring(0, lt)) + "<" + string.Join(", ", named.TypeArguments.Select(a => "global::" + a)) + ">";
            }
            return name;
        }
    }
}
