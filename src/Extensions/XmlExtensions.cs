using System.IO;
using System.Xml;
using Prireto.Common.Core.Utils;

namespace Prireto.Common.Core.Extensions
{
    public static class XmlExtensions
    {
        /// <summary>
        /// Converts Any Object to XmlElement
        /// Element Root Name optional. if not provided, the TypeName will be used. 
        /// </summary>
        public static XmlElement ToXmlElement<T>(this T obj, string? elementName = null)
        {
            var tempDoc = new XmlDocument();

            // The root element name is part of the cache lookup. When no name is given, the type's
            // short name is used.
            var serializer = XmlSerializerCache.GetSerializer<T>(elementName ?? typeof(T).Name);

            var namespaces = new System.Xml.Serialization.XmlSerializerNamespaces();
            // An empty prefix and URI stop the serializer from adding the xsi and xsd namespace
            // declarations to the root.
            namespaces.Add("", "");

            using (var ms = new MemoryStream())
            {
                serializer.Serialize(ms, obj, namespaces);
                // Rewinds the stream so Load reads from the start and not from the end of the
                // written data.
                ms.Position = 0;
                tempDoc.Load(ms);
                // The element is owned by tempDoc. Callers importing it into another document must
                // use ImportNode.
                return tempDoc.DocumentElement!; // The root element of the document
            }
        }

        /// <summary>
        /// Converts an XmlElement to an Object T
        /// </summary>
        public static T FromXmlElement<T>(this XmlElement element)
        {
            // An element with no child nodes returns default(T). A type that serializes only as
            // attributes, or as an empty element, comes back as default rather than as an object.
            if (element == null || !element.HasChildNodes)
            {
                return default(T)!; // If the element is null or empty, return the default value for 'T'.
            }

            // Looks up the serializer with a null root name, so it expects the default root
            // produced for T.
            var serializer = XmlSerializerCache.GetSerializer<T>((string?)null);

            using (var reader = new XmlNodeReader(element))
            {
                return (T)serializer.Deserialize(reader)!;
            }
        }

        /// <summary>
        /// Returns an empty XmlElement
        /// </summary>
        public static XmlElement EmptyXmlElement(string name)
        {
            var tempDoc = new XmlDocument();
            return tempDoc.CreateElement(name);
        }

    }
}
