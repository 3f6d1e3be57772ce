/*
 * Covers two JSON stacks. The Newtonsoft side uses snake_case settings, enums as strings and a
 * nullable long converter; the System.Text.Json side reads values from a parsed document. It also
 * checks that failed deserialization returns null and that empty JObject properties can be
 * stripped.
 */
using System.Text.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prireto.Common.Core.Converters;
using Prireto.Common.Core.Extensions;
using Prireto.Common.Core.Utils;

namespace Prireto.Common.Core.Tests;

public class JsonTests
{
    public enum OrderState { OnHold, Shipped }

    public class Order
    {
        public string OrderNumber { get; set; } = "";
        public OrderState OrderState { get; set; }
        public Dictionary<string, int> LineCounts { get; set; } = new();

        /// <summary>
        /// The converter lets ParentId accept a quoted number such as "12".
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(NullableLongConverter))]
        public long? ParentId { get; set; }
    }

    [Fact]
    public void ObjectsSerializeAsSnakeCaseAndRoundTrip()
    {
        var order = new Order { OrderNumber = "A-1", OrderState = OrderState.OnHold, LineCounts = { ["FirstLine"] = 2 } };

        var json = MTJsonConvert.SerializeJsonObjectWithSettings(order, JsonHelper.SnakeCaseSettings());
        var parsed = JObject.Parse(json);

        // These settings convert property names, enum values and dictionary keys alike to
        // snake_case.
        Assert.Equal("A-1", parsed["order_number"]!.Value<string>());
        Assert.Equal("on_hold", parsed["order_state"]!.Value<string>());
        Assert.Equal(2, parsed["line_counts"]!["first_line"]!.Value<int>());
        // A null ParentId is still written out as an explicit null.
        Assert.Equal(JTokenType.Null, parsed["parent_id"]!.Type);
        // Output is indented by default, so it contains line breaks.
        Assert.Contains(Environment.NewLine, json);

        var back = MTJsonConvert.DeserializeObjectWithSettings<Order>(json, JsonHelper.SnakeCaseSettings());
        Assert.Equal("A-1", back.OrderNumber);
        Assert.Equal(OrderState.OnHold, back.OrderState);
        Assert.Null(back.ParentId);

        Assert.Equal(12L, MTJsonConvert.DeserializeObject<Order>("{\"ParentId\":\"12\"}").ParentId);
        // Without the settings, names stay as declared and the enum is written as its number, 1
        // for Shipped.
        Assert.Equal("{\"OrderNumber\":\"\",\"OrderState\":1,\"LineCounts\":{},\"ParentId\":5}",
            MTJsonConvert.SerializeJsonObject(new Order { OrderState = OrderState.Shipped, ParentId = 5 }, pretty: false));
        // Malformed text, and a JSON array read as an object type, both come back as null rather
        // than throwing.
        Assert.Null(MTJsonConvert.DeserializeObject<Order>("{not json"));
        Assert.Null(MTJsonConvert.DeserializeObjectWithSettings<Order>("[1]", JsonHelper.SnakeCaseSettings()));
    }

    [Fact]
    public void JsonIsInspectedByKeyAndNestedName()
    {
        var item = JObject.Parse("{\"Name\":\"box\",\"empty\":{\"inner\":{}},\"kept\":{\"a\":1},\"list\":[]}");
        // Key lookup ignores case, and a missing key gives an empty string.
        Assert.Equal("box", item.GetValueByKey("NAME"));
        Assert.Equal(string.Empty, item.GetValueByKey("missing"));
        // Removal works in place and recursively. empty holds only an empty object, so it goes,
        // while the empty array list is kept.
        item.GetObjectWithoutEmptyProperties();
        Assert.Equal(["Name", "kept", "list"], item.Properties().Select(p => p.Name));

        using var document = new JsonWithDocument("{\"id\":\"7\",\"n\":null,\"ok\":true,\"owner\":{\"tags\":[{\"code\":\"\"},{\"code\":42}]}}");
        var root = document.Document.RootElement;
        // GetString returns an empty string for a missing property but null for a JSON null.
        Assert.Equal("7", root.GetString("id"));
        Assert.Equal(string.Empty, root.GetString("missing"));
        Assert.Null(root.GetString("n"));
        // A missing integer property is reported as the string 0.
        Assert.Equal("0", root.GetIntegerString("missing"));
        // The name search reaches into nested objects and arrays and matches case-sensitively. The
        // result is 42 from the second tag, not the empty code from the first.
        Assert.Equal("42", JsonDynamicPropertyHelper.ExtractNameProperties(root, "code"));
        Assert.Equal(string.Empty, JsonDynamicPropertyHelper.ExtractNameProperties(root, "Code"));
        // Booleans come back as lowercase text.
        Assert.Equal("true", JsonDynamicPropertyHelper.ExtractNameProperties(root, "ok"));
        // Whitespace-only text leaves Document null instead of throwing.
        Assert.Null(new JsonWithDocument(" ").Document);
    }
}
