/*
 * Checks that the XML configuration controller writes new values into elements matched by local
 * name and adds unknown keys as children of the mnp element. It also checks how the controller
 * reports whether an update is needed. Broken XML or invalid element names produce an empty
 * string, and without an mnp element unknown keys are dropped.
 */
using System.Xml.Linq;
using Microsoft.Extensions.Logging.Abstractions;
using Prireto.Common.Core.Configuration;

namespace Prireto.Common.Core.Tests;

public class MasterConfigControllerTests
{
    /// <summary>
    /// The default namespace means elements are matched by local name, as the assertions below do.
    /// </summary>
    private const string Xml = "<config xmlns=\"urn:test\"><mnp><timeout>10</timeout></mnp><name>old</name></config>";

    [Fact]
    public void ExistingElementsGetNewValuesAndMissingKeysGoUnderMnp()
    {
        var pairs = new List<KeyValuePair<string, string>> { new("name", "new"), new("retries", "3") };
        var controller = new MasterConfigController(Xml, NullLoggerFactory.Instance);

        // name holds a different value and retries is missing, so an update is needed.
        Assert.True(controller.NeedsUpdating(pairs));
        var updated = XDocument.Parse(controller.UpdateConfiguration(pairs));

        Assert.Equal("new", updated.Descendants().Single(e => e.Name.LocalName == "name").Value);
        var mnp = updated.Descendants().Single(e => e.Name.LocalName == "mnp");
        Assert.Equal("3", mnp.Elements().Single(e => e.Name.LocalName == "retries").Value);
        // Reparsing the output and asking again shows that nothing is left to change.
        Assert.False(new MasterConfigController(updated.ToString(), NullLoggerFactory.Instance).NeedsUpdating(pairs));
    }

    [Fact]
    public void UnparseableTextOrBadKeysGiveTheirMarkers()
    {
        var pairs = new List<KeyValuePair<string, string>> { new("name", "new") };
        var broken = new MasterConfigController("<config><name>", NullLoggerFactory.Instance);

        // Unparseable XML counts as needing an update, but the update itself returns an empty
        // string.
        Assert.True(broken.NeedsUpdating(pairs));
        Assert.Equal(string.Empty, broken.UpdateConfiguration(pairs));

        var controller = new MasterConfigController(Xml, NullLoggerFactory.Instance);
        // A key containing a space is not a valid XML element name, so the update returns an empty
        // string.
        Assert.Equal(string.Empty, controller.UpdateConfiguration([new("not a name", "x")]));

        var withoutMnp = new MasterConfigController("<config><name>old</name></config>", NullLoggerFactory.Instance);
        Assert.DoesNotContain("retries", withoutMnp.UpdateConfiguration([new("retries", "3")]));
    }
}
