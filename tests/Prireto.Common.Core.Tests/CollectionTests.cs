/*
 * Exercises lookup helpers on key-value lists and dictionaries, where key matching ignores case
 * and missing or unparsable values fall back to 0, false or an empty string. It also covers small
 * helpers for streams, predicates, distinct-by and snake-case keys.
 */
using System.Text;
using Prireto.Common.Core.Extensions;
using Prireto.Common.Core.Interfaces;

namespace Prireto.Common.Core.Tests;

public class CollectionTests
{
    [Fact]
    public void KeyedListsReadTypedValuesIgnoringCase()
    {
        var stream = new MemoryStream(Encoding.UTF8.GetBytes("payload"));
        IList<KeyValuePair<string, object>> objects = [new("Count", 12), new("Active", "Yes"), new("Body", stream)];
        Assert.Equal("12", objects.GetString("COUNT"));
        Assert.Equal(12, objects.GetInteger("count"));
        // "Yes" is expected to read as true here, and "off" as false further down.
        Assert.True(objects.GetBoolean("active"));
        Assert.Same(stream, objects.GetMemoryStream("body"));
        // A value that is not a MemoryStream gives null instead of throwing.
        Assert.Null(objects.GetMemoryStream("count"));
        Assert.Equal(0, objects.GetInteger("missing"));

        IList<KeyValuePair<string, string>> strings = [new("Flag", "off"), new("Size", "9")];
        Assert.False(strings.GetBoolean("FLAG"));
        Assert.Equal(9, strings.GetInteger("size"));
        Assert.Equal(string.Empty, strings.GetString("missing"));
    }

    [Fact]
    public void DictionariesReadTypedValuesWithDefaults()
    {
        IDictionary<string, string> values = new Dictionary<string, string> { { "on", "true" } };
        // Add merges the second dictionary into the first; a key that is already present makes it
        // throw, as the last assert checks.
        values.Add(new Dictionary<string, string> { { "count", "5" }, { "word", "many" } });

        Assert.Equal(5, values.GetInteger("count"));
        Assert.Equal(0, values.GetInteger("word"));
        Assert.True(values.GetBoolean("on"));
        Assert.False(values.GetBoolean("missing"));
        Assert.Equal(string.Empty, values.GetString("missing"));
        // ToBoolean converts every entry, so the non-boolean values "5" and "many" become false.
        Assert.Equal(new Dictionary<string, bool> { { "on", true }, { "count", false }, { "word", false } }, values.ToBoolean());
        Assert.Throws<ArgumentException>(() => values.Add(new Dictionary<string, string> { { "on", "x" } }));
    }

    [Fact]
    public void SmallCollectionHelpersWork()
    {
        // Called statically so it cannot bind to LINQ's method of the same name; the first item
        // for each key wins, so "avocado" is dropped.
        var distinct = LinqListExtensions.DistinctBy(new[] { "apple", "avocado", "banana" }, s => s[0]);
        Assert.Equal(["apple", "banana"], distinct);
        Assert.Equal(2, distinct.Count());

        Func<int, bool> isEven = i => i % 2 == 0;
        Assert.True(isEven.Not()(3));

        var stream = new MemoryStream();
        stream.Write(Encoding.UTF8.GetBytes("text"));
        // After Write the stream position sits at the end, so ReadToString must read from the
        // start to get the text.
        Assert.Equal("text", stream.ReadToString());
        Assert.Equal(string.Empty, ((MemoryStream)null!).ReadToString());

        // Each key is snake-cased and the results are joined with ", "; the run of capitals in
        // HTTPRequest stays one word.
        Assert.Equal("first_name, http_request", new Record().GetKeys());
    }

    private sealed class Record : ISupportsNeedsUpdating
    {
        public IList<string> Keys => ["FirstName", "HTTPRequest"];
        public void UpdateFromSource(ISupportsNeedsUpdating source) { }
        public bool NeedsUpdating(ISupportsNeedsUpdating other) => false;
    }
}
