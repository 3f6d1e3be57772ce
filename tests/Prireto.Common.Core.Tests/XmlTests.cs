/*
 * Checks the XML helpers: converting objects to an XmlElement and back, serializing to text,
 * streams and memory, and splitting an object's properties into separate elements. A Book type
 * with a string, an int and a list of strings serves as the payload. The facts show that
 * deserializing ignores the root element's name and its default namespace, that a null object
 * serializes to null, and that XmlSerializerCache returns one shared serializer per type and root
 * name.
 */
using System.Text;
using System.Xml;
using Prireto.Common.Core.Extensions;
using Prireto.Common.Core.Utils;

namespace Prireto.Common.Core.Tests;

public class XmlTests
{
    public class Book
    {
        public string Title { get; set; } = "";
        public int Pages { get; set; }
        public List<string> Authors { get; set; } = [];
    }

    [Fact]
    public void ObjectsGoToXmlAndBack()
    {
        var book = new Book { Title = "Dune", Pages = 412, Authors = ["Frank"] };

        var element = book.ToXmlElement();
        Assert.Equal("Book", element.Name);
        // The produced element carries no xsi namespace declaration.
        Assert.False(element.HasAttribute("xmlns:xsi"));
        var back = element.FromXmlElement<Book>();
        Assert.Equal("Dune", back.Title);
        Assert.Equal(412, back.Pages);
        Assert.Equal(["Frank"], back.Authors);

        Assert.Equal("Novel", book.ToXmlElement("Novel").Name);
        // An element with no content deserializes to null rather than to an empty Book.
        Assert.Null(XmlExtensions.EmptyXmlElement("Book").FromXmlElement<Book>());
    }

    [Fact]
    public void DeserializeAcceptsAnyRootName()
    {
        var xml = MTXmlConvert.SerializeXmlObject(new Book { Title = "Dune", Pages = 412 }, useIndent: false);
        // With indentation off the text has no whitespace between elements and starts directly at
        // the root tag.
        Assert.StartsWith("<Book><Title>Dune</Title><Pages>412</Pages>", xml);

        var renamed = xml.Replace("<Book>", "<Novel>").Replace("</Book>", "</Novel>");
        using var stream = new MemoryStream(Encoding.UTF8.GetBytes(renamed));
        Assert.Equal("Dune", MTXmlConvert.DeserializeXmlObject<Book>(stream).Title);

        // Replacing "Book>" renames both the opening and the closing root tag, here read through
        // the XmlReader overload.
        using var reader = XmlReader.Create(new StringReader(xml.Replace("Book>", "Volume>")));
        Assert.Equal(412, MTXmlConvert.DeserializeXmlObject<Book>(reader).Pages);

        using var memory = MTXmlConvert.SerializeXmlObjectToMemory(new Book { Title = "Emma" }, XmlSerializerCache.GetSerializer<Book>(), new XmlWriterSettings());
        Assert.Equal("Emma", MTXmlConvert.DeserializeXmlObject<Book>(memory).Title);
        Assert.Null(MTXmlConvert.SerializeXmlObject<Book?>(null));
        // The generic and Type-based lookups return the same cached serializer for the same root
        // name.
        Assert.Same(XmlSerializerCache.GetSerializer<Book>("Novel"), XmlSerializerCache.GetSerializer(typeof(Book), "Novel"));

        // Each loop pass uses a different default namespace, and both must still yield the title.
        foreach (var ns in new[] { "urn:a", "urn:b" })
        {
            using var namespaced = new MemoryStream(Encoding.UTF8.GetBytes($"<Book xmlns=\"{ns}\"><Title>{ns}</Title></Book>"));
            Assert.Equal(ns, MTXmlConvert.DeserializeXmlObject<Book>(namespaced).Title);
        }
    }

    [Fact]
    public void PropertiesBecomeElements()
    {
        var elements = MTXmlConvert.ToXmlElements(new Book { Title = "Dune", Pages = 412, Authors = ["Frank", "Brian"] });

        // The elements follow the order in which the properties are declared.
        Assert.Equal(["Title", "Pages", "Authors"], elements.Select(e => e.Name));
        Assert.Equal("412", elements[1].InnerText);
        // Each list entry becomes a child element named "item".
        Assert.Equal(2, elements[2].SelectNodes("item")!.Count);
        // A DateTime value is written with its ToString form under the current culture, not in ISO
        // form.
        Assert.Equal(new DateTime(2024, 5, 1).ToString(), MTXmlConvert.ToXmlElements(new { When = new DateTime(2024, 5, 1) })[0].InnerText);
    }
}
