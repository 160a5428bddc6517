// Stand-in only: reads the app's resources the way Android's resource system would, from the
// generated Resource class of the app assembly and the Resources folder copied beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Util;

namespace Android
{
    /// <summary>
    /// Maps the int ids of the app's Resource class (nested classes Id, Layout, Menu) to their
    /// names and reads Resources/layout/&lt;name&gt;.xml, Resources/menu/&lt;name&gt;.xml and the
    /// strings of Resources/values/*.xml.
    /// </summary>
    internal static class AppResources
    {
        private static readonly Dictionary<string, Type> viewTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        private static Type resourceClass;
        private static Dictionary<string, string> strings;

        private static Type ResourceClass => resourceClass ?? (resourceClass = App.Application.Context.GetType().Assembly
            .GetTypes().First(type => type.Name == "Resource" && type.GetNestedType("Layout") != null));

        private static string AppFolder => Path.GetDirectoryName(ResourceClass.Assembly.Location);

        private static string Folder => Path.Combine(AppFolder, "Resources");

        /// <summary>
        /// The root element of Properties/AndroidManifest.xml beside the app assembly.
        /// </summary>
        public static XElement Manifest => XDocument.Load(Path.Combine(AppFolder, "Properties", "AndroidManifest.xml")).Root;

        /// <summary>
        /// The id that "@+id/name" or "@id/name" names; -1 when there is none.
        /// </summary>
        public static int Id(string reference) => reference == null ? -1 : Ids("Id").TryGetValue(Name(reference), out var id) ? id : -1;

        /// <summary>
        /// The id of a "@layout/name" or "@menu/name" reference.
        /// </summary>
        public static int Value(string reference) => Ids(char.ToUpper(reference[1]) + reference.Substring(2, reference.IndexOf('/') - 2))[Name(reference)];

        public static XElement Layout(int id) => Load("layout", "Layout", id);

        public static XElement Menu(int id) => Load("menu", "Menu", id);

        /// <summary>
        /// The text of a "@string/name" reference, or the literal text.
        /// </summary>
        public static string Text(string value)
        {
            if (value == null || !value.StartsWith("@string/"))
            {
                return value;
            }

            strings = strings ?? Directory.GetFiles(Path.Combine(Folder, "values"), "*.xml")
                .SelectMany(file => XDocument.Load(file).Root.Elements("string"))
                .ToDictionary(element => (string)element.Attribute("name"), element => element.Value);
            return strings[Name(value)];
        }

        /// <summary>
        /// The view class of a layout element: a short name is an Android view, a dotted name the
        /// class of that full name (any case, a leading "com." dropped), "Mvx." an MvvmCross view.
        /// </summary>
        public static Type ViewType(string tag)
        {
            lock (viewTypes)
            {
                if (!viewTypes.TryGetValue(tag, out var type))
                {
                    var shortName = tag.StartsWith("Mvx.") ? tag.Substring(4) : tag.Contains('.') ? null : tag;
                    var fullName = tag.StartsWith("com.") ? tag.Substring(4) : tag;
                    var types = shortName != null
                        ? typeof(AppResources).Assembly.GetExportedTypes().Where(t => t.Name == shortName)
                        : AppDomain.CurrentDomain.GetAssemblies().Where(assembly => !assembly.IsDynamic)
                            .SelectMany(assembly => assembly.GetExportedTypes())
                            .Where(t => string.Equals(t.FullName, fullName, StringComparison.OrdinalIgnoreCase));
                    viewTypes[tag] = type = types.First();
                }

                return type;
            }
        }

        private static string Name(string reference) => reference.Substring(reference.IndexOf('/') + 1);

        private static Dictionary<string, int> Ids(string kind) =>
            ResourceClass.GetNestedType(kind).GetFields().ToDictionary(field => field.Name, field => (int)field.GetValue(null));

        private static XElement Load(string folder, string kind, int id) =>
            XDocument.Load(Path.Combine(Folder, folder, Ids(kind).First(pair => pair.Value == id).Key + ".xml")).Root;

        /// <summary>
        /// The attributes of one element of a resource file, by local name.
        /// </summary>
        public sealed class ElementAttributes : IAttributeSet
        {
            private readonly XElement element;

            public ElementAttributes(XElement element)
            {
                this.element = element;
            }

            public string GetAttributeValue(string namespaceURI, string name) => element.Attributes()
                .FirstOrDefault(attribute => attribute.Name.LocalName == name && (namespaceURI == null || attribute.Name.NamespaceName == namespaceURI))?.Value;
        }
    }
}
