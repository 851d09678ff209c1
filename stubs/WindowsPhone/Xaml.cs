// Stand-in for Silverlight's XAML reader: builds the app's views from its embedded resources.
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Markup;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class Xaml
    {
        public static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] Presentation = { "System.Windows", "System.Windows.Controls", "System.Windows.Controls.Primitives", "System.Windows.Media.Animation" };

        public static void Load(object component, string uri)
        {
            var parts = uri.TrimStart('/').Split(";component/");
            Build(Read(Assembly.Load(parts[0]), parts[1]), component, true, component);
        }

        public static XElement Read(Assembly assembly, string path)
        {
            using var stream = assembly.GetManifestResourceStream(path);
            return stream == null ? null : XElement.Load(stream);
        }

        public static object Build(XElement xml, object component, bool named, object target = null)
        {
            var type = TypeOf(xml.Name);
            if (type == typeof(DataTemplate))
                return new DataTemplate(xml.Elements().Single(), component);
            target ??= Activator.CreateInstance(type);
            foreach (var a in xml.Attributes())
                if (a.Name == X + "Name")
                {
                    if (target is FrameworkElement e) e.Name = a.Value;
                    if (named) component.GetType().GetField(a.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.SetValue(component, target);
                }
                else if (a.Name.Namespace == XNamespace.None && !a.IsNamespaceDeclaration)
                    Set(target, a.Name.LocalName, a.Value, component);
            foreach (var child in xml.Elements())
            {
                var dot = child.Name.LocalName.IndexOf('.');
                var property = dot < 0 ? target.GetType().GetCustomAttribute<ContentPropertyAttribute>().Name : child.Name.LocalName.Substring(dot + 1);
                if (dot < 0)
                    Add(target, property, child, component, named);
                else if (target.GetType().GetProperty(property) != null)
                    foreach (var item in child.Elements()) Add(target, property, item, component, named);
                else
                    TypeOf(child.Name.Namespace + child.Name.LocalName.Substring(0, dot)).GetMethod("Set" + property)
                        .Invoke(null, new[] { target, Build(child.Elements().Single(), component, named) });
            }
            return target;
        }

        private static void Add(object target, string property, XElement xml, object component, bool named)
        {
            var p = target.GetType().GetProperty(property);
            var value = Build(xml, component, named);
            switch (p.GetValue(target))
            {
                case IDictionary d: d.Add((string)xml.Attribute(X + "Key") ?? (string)xml.Attribute(X + "Name"), value); break;
                case IList l: l.Add(value); break;
                default: p.SetValue(target, value); break;
            }
        }

        /// <summary>
        /// Attribute text is converted only by Enum.Parse or Convert.ChangeType with the invariant
        /// culture, unlike Silverlight XAML, which also applies type converters for values such as
        /// brushes or thicknesses.
        /// </summary>
        private static void Set(object target, string name, string value, object component)
        {
            var field = target.GetType().GetField(name);
            var p = target.GetType().GetProperty(name);
            if (field != null)
                field.SetValue(target, Delegate.Combine((Delegate)field.GetValue(target), Delegate.CreateDelegate(field.FieldType, component, value)));
            else if (value.StartsWith("{Binding"))
                ((FrameworkElement)target).Bindings.Add((p, new Binding(value)));
            else
                p.SetValue(target, p.PropertyType.IsEnum ? Enum.Parse(p.PropertyType, value) : Convert.ChangeType(value, p.PropertyType, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Looks only in the application's resources, unlike Silverlight's StaticResource, which
        /// first searches the resources of the enclosing elements.
        /// </summary>
        public static object Resource(string markup) => Application.Current.Resources[markup.Substring(16, markup.Length - 17).Trim()];

        private static Type TypeOf(XName name)
        {
            var spaces = name.NamespaceName.StartsWith("clr-namespace:") ? new[] { name.NamespaceName.Substring(14).Split(';')[0] } : Presentation;
            return (from space in spaces
                    from assembly in AppDomain.CurrentDomain.GetAssemblies()
                    select assembly.GetType(space + "." + name.LocalName)).First(t => t != null);
        }
    }

    public class DataTemplate
    {
        private readonly Xml.Linq.XElement xml;
        private readonly object component;

        internal DataTemplate(Xml.Linq.XElement xml, object component) { this.xml = xml; this.component = component; }

        internal FrameworkElement Create(FrameworkElement parent, object item)
        {
            var root = (FrameworkElement)Xaml.Build(xml, component, false);
            root.Parent = parent;
            root.DataContext = item;
            return root;
        }
    }
}

namespace System.Windows.Data
{
    internal class Binding
    {
        private readonly string path;
        private readonly IValueConverter converter;

        /// <summary>
        /// Takes the whole braced markup and reads only Path and Converter, unlike Silverlight's
        /// Binding, whose constructor takes just the property path.
        /// </summary>
        public Binding(string markup)
        {
            foreach (var part in markup.Substring(8, markup.Length - 9).Split(',').Select(s => s.Trim()))
                if (part.StartsWith("Converter="))
                    converter = (IValueConverter)Xaml.Resource(part.Substring(10));
                else
                    path = part.StartsWith("Path=") ? part.Substring(5) : part;
        }

        public object Value(object source)
        {
            var value = source.GetType().GetProperty(path).GetValue(source);
            // Converters receive typeof(object) as target type and a null parameter, whereas
            // Silverlight passes the target property's type and the ConverterParameter.
            return converter == null ? value : converter.Convert(value, typeof(object), null, CultureInfo.CurrentCulture);
        }
    }
}
