// Stand-in for the Silverlight runtime: XAML loading, resources, templates, styles and bindings.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;

namespace System.Windows
{
    public class ResourceDictionary : Dictionary<object, object> { }

    // Keeps its XAML; LoadContent builds a new element from it each time.
    public class DataTemplate
    {
        internal XElement Markup;

        public FrameworkElement LoadContent() => (FrameworkElement)Xaml.Create(Markup, null);
    }

    public class Style
    {
        public string TargetType { get; set; }
        public List<Setter> Setters { get; } = new();
    }

    public class Setter
    {
        public string Property { get; set; }
        public object Value { get; set; }
    }

    // Reads XAML into a component: elements make objects, attributes set members.
    static class Xaml
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        internal static void Load(object component, Uri resourceLocator)
        {
            using var stream = component.GetType().Assembly.GetManifestResourceStream(resourceLocator.OriginalString.Split("component/")[1]);
            Fill(component, XElement.Load(stream), component);
        }

        internal static object Create(XElement element, object component)
        {
            var created = Activator.CreateInstance(TypeOf(element.Name.LocalName));
            Fill(created, element, component);
            return created;
        }

        static Type TypeOf(string name) => AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => a.GetName().Name is "Silverlight" or "Telerik")
            .SelectMany(a => a.GetExportedTypes()).First(t => t.Name == name);

        static void Fill(object target, XElement element, object component)
        {
            if (target is DataTemplate template)
            {
                template.Markup = element.Elements().Single();
                return;
            }
            foreach (var a in element.Attributes())
                if (!a.IsNamespaceDeclaration && (a.Name.Namespace != X || a.Name.LocalName == "Name"))
                    Set(target, a.Name.LocalName, a.Value, component);
            foreach (var child in element.Elements())
            {
                var property = child.Name.LocalName.Split('.');
                if (property.Length > 1)
                    foreach (var item in child.Elements()) Add(target, property[1], item, component);
                else
                    Add(target, new[] { "Content", "Children", "Setters" }.First(p => target.GetType().GetProperty(p) != null), child, component);
            }
        }

        static void Add(object target, string propertyName, XElement element, object component)
        {
            var value = Create(element, component);
            var property = target.GetType().GetProperty(propertyName);
            switch (property.GetValue(target))
            {
                case IDictionary dictionary: dictionary.Add((string)element.Attribute(X + "Key"), value); break;
                case IList list: list.Add(value); break;
                default: property.SetValue(target, value); break;
            }
        }

        // Sets a property, an attached property (Owner.Name) or an event handler from text.
        internal static void Set(object target, string name, string value, object component)
        {
            name = name.Split(':')[^1];
            var type = target.GetType();
            if (name.Contains('.'))
            {
                var owner = name.Split('.');
                var setter = TypeOf(owner[0]).GetMethod("Set" + owner[1]);
                setter.Invoke(null, new[] { target, Convert(value, setter.GetParameters()[1].ParameterType, component) });
            }
            else if (type.GetEvent(name) is { } handled)
                handled.AddEventHandler(target, Delegate.CreateDelegate(handled.EventHandlerType, component, value));
            else if (value.StartsWith("{Binding "))
                ((TextBlock)target).TextBinding = new Data.Binding(value[9..^1]);
            else
                type.GetProperty(name).SetValue(target, Convert(value, type.GetProperty(name).PropertyType, component));
        }

        static object Convert(string value, Type type, object component)
        {
            // Looks the key up only in the loading component's own Resources. Silverlight also
            // searches enclosing elements and the application's resources.
            if (value.StartsWith("{StaticResource "))
                return ((FrameworkElement)component).Resources[value[16..^1]];
            return type.IsAssignableFrom(typeof(string)) ? value : System.Convert.ChangeType(value, type);
        }
    }
}

namespace System.Windows.Data
{
    public class Binding(string path)
    {
        public string Path { get; } = path;
    }
}
