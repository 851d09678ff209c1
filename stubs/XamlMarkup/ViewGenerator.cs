// Stand-in for the phone SDK's markup compile step: gives each view's x:Class its named fields and InitializeComponent().
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;

namespace XamlMarkup
{
    [Generator]
    public class ViewGenerator : IIncrementalGenerator
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            var views = context.AdditionalTextsProvider.Where(file => file.Path.EndsWith(".xaml"))
                .Combine(context.AnalyzerConfigOptionsProvider.Combine(context.CompilationProvider.Select((c, _) => c.AssemblyName)));
            context.RegisterSourceOutput(views, (output, view) =>
            {
                var file = view.Left;
                view.Right.Left.GlobalOptions.TryGetValue("build_property.MSBuildProjectDirectory", out var directory);
                var path = file.Path.Substring(directory.Length + 1).Replace('\\', '/');
                var root = XElement.Parse(file.GetText().ToString());
                var type = (string)root.Attribute(X + "Class");
                var dot = type.LastIndexOf('.');
                var source = new StringBuilder();
                source.AppendLine($"#pragma warning disable CS0649\nnamespace {type.Substring(0, dot)}\n{{");
                source.AppendLine("    using System.Windows;\n    using System.Windows.Controls;\n    using System.Windows.Controls.Primitives;\n    using System.Windows.Media.Animation;\n");
                source.AppendLine($"    partial class {type.Substring(dot + 1)}\n    {{");
                foreach (var named in root.Descendants().Where(e => e.Attribute(X + "Name") != null && !e.Ancestors().Any(a => a.Name.LocalName == "DataTemplate")))
                {
                    var space = named.Name.NamespaceName;
                    var fieldType = space.StartsWith("clr-namespace:") ? "global::" + space.Substring(14).Split(';')[0] + "." + named.Name.LocalName : named.Name.LocalName;
                    source.AppendLine($"        internal {fieldType} {(string)named.Attribute(X + "Name")};");
                }
                source.AppendLine($"\n        public void InitializeComponent()\n        {{\n            global::System.Windows.Application.LoadComponent(this, new global::System.Uri(\"/{view.Right.Right};component/{path}\", global::System.UriKind.Relative));\n        }}\n    }}\n}}");
                output.AddSource(path.Replace('/', '.') + ".g.cs", source.ToString());
            });
        }
    }
}
