/*
 * Converts objects to and from XML with XmlSerializer, and builds loose XmlElement lists from an
 * object's public properties by reflection. Serialization omits the XML declaration and passes an
 * empty namespace list, so no xmlns attributes are added. Deserialization reads the document's
 * actual root element name and namespace and asks XmlSerializerCache for a serializer bound to
 * that root, so the root does not have to match T's default root name. ToXmlElements and its
 * recursive helper do not use XmlSerializer at all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace Prireto.Common.Core.Utils
{
    public static class MTXmlConvert
    {
        public static string SerializeXmlObject<T>(T value, bool useIndent = true, string caller = "")
        {
            if (value == null) { return null; }

            var ns = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });
            var settings = new XmlWriterSettings { Indent = useIndent, OmitXmlDeclaration = true };
            using (var sw = new StringWriter())
            {
                using (var writer = XmlWriter.Create(sw, settings))
                {
                    // Uses the runtime type, so a derived object passed as its base type is
                    // written with its own members and root name.
                    var xSer = new System.Xml.Serialization.XmlSerializer(value.GetType());
                    xSer.Serialize(writer, value, ns);
                    return sw.ToString();
                }
            }
        }

        /// <summary>
        /// The caller owns the returned stream, which is already rewound to position 0, and must
        /// dispose it. It stays readable after the writer is disposed only while the settings leave
        /// CloseOutput at its default of false.
        /// </summary>
        public static MemoryStream SerializeXmlObjectToMemory<T>(T value, XmlSerializer serializer, XmlWriterSettings settings, string caller = "")
        {
            if (value == null) { return null; }

            var memoryStream = new MemoryStream();

            using (var writer = XmlWriter.Create(memoryStream, settings))
            {
                // Create an empty namespace (reducing bytes in the serialized document)
                var ns = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });

                // Serialize the object to the stream
                serializer.Serialize(writer, value, ns);

                writer.Flush();
                memoryStream.Position = 0;

                return memoryStream;
            }
        }

        public static T DeserializeXmlObject<T>(Stream stream)
        {
            // Under default reader settings, disposing this reader leaves the caller's stream
            // open; the caller still owns the stream.
            using (var reader = XmlReader.Create(stream))
            {
                reader.MoveToContent();

                var serializer = XmlSerializerCache.GetSerializer<T>(new XmlRootAttribute
                {
                    ElementName = reader.LocalName,
                    Namespace = reader.NamespaceURI,
                });

                return (T)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// The caller's reader is moved to the root element and consumed here, but it is not
        /// disposed.
        /// </summary>
        public static T DeserializeXmlObject<T>(XmlReader xmlReader)
        {
            xmlReader.MoveToContent();

            var serializer = XmlSerializerCache.GetSerializer<T>(new XmlRootAttribute
            {
                ElementName = xmlReader.LocalName,
                Namespace = xmlReader.NamespaceURI,
            });

            return (T)serializer.Deserialize(xmlReader);
        }

        /// <summary>
        /// Produces one element per public property of obj's runtime type. All elements are created
        /// by a fresh XmlDocument but are not attached to it. A null obj throws
        /// NullReferenceException.
        /// </summary>
        public static List<XmlElement> ToXmlElements(object obj)
        {
            var doc = new XmlDocument();
            return obj.GetType().GetProperties()
                .Select(prop => ConvertValueToElement(doc, prop.Name, prop.GetValue(obj)))
                .ToList();
        }

        private static XmlElement ConvertValueToElement(XmlDocument doc, string name, object value)
        {
            XmlElement element = doc.CreateElement(name);

            switch (value)
            {
                case null:
                    return element;
                case string strValue:
                    element.InnerText = strValue;
                    return element;
                // Collections, dictionaries included, become children that are all named item. A
                // List<int> holding 1 and 2 under the name Ids gives Ids with two item children
                // containing 1 and 2. A dictionary entry becomes an item with Key and Value
                // children.
                case IEnumerable enumerable when value is not string:
                    foreach (var item in enumerable)
                    {
                        var itemElement = ConvertValueToElement(doc, "item", item);
                        element.AppendChild(itemElement);
                    }
                    return element;
            }

            var type = value.GetType();
            // Types without public properties and formattable values such as DateTime are written
            // as ToString(), which uses the current culture for numbers and dates.
            if (type.GetProperties().Length == 0 || value is IFormattable)
            {
                // For simple types like int, DateTime, etc.
                element.InnerText = value.ToString();
                return element;
            }

            // For complex objects, use reflection to map properties
            foreach (var prop in type.GetProperties())
            {
                var childElement = ConvertValueToElement(doc, prop.Name, prop.GetValue(value));
                element.AppendChild(childElement);
            }

            return element;
        }
    }
}
