/*
 * Checks string extension helpers for parsing, splitting, recasing, token normalisation,
 * substrings, dates, spans, JSON validation and string lists. Most parsers return a default or
 * null on bad input instead of throwing. Tests that parse numbers set the culture to invariant
 * first.
 */
using System.Globalization;
using Prireto.Common.Core.Extensions;

namespace Prireto.Common.Core.Tests;

public class StringTests
{
    [Fact]
    public void StringsAreConvertedSplitAndRecased()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Items that are not numbers, such as x, are skipped.
        Assert.Equal([1, 2, 3], "1, 2, x, 3".ToListOfInt());
        // Empty entries such as the one between ;; are dropped, and each part is trimmed.
        Assert.Equal(["a", "b", "c"], " a; b ;; c ".SplitAndTrimByDelimiter(";"));
        Assert.Equal(new KeyValuePair<string, string>("key", "value"), "key = value".ToKeyValuePairFromSplit("="));
        // With more than one separator the value comes back empty rather than as a or a=b.
        Assert.Equal(new KeyValuePair<string, string>("key", ""), "key=a=b".ToKeyValuePairFromSplit("="));
        Assert.Equal(7, "x".ToInteger(7));
        Assert.Equal(1.5m, "1.5".ToDecimal());
        // on counts as true after trimming, while unrecognised text such as maybe gives false.
        Assert.True(" on ".ToBoolean());
        Assert.False("maybe".ToBoolean());
        // 25 hours wraps round to 1:10, and a time without seconds is also accepted.
        Assert.Equal(new TimeOnly(1, 10, 0), "25:10:00".ToTime());
        Assert.Equal(new TimeOnly(10, 30, 0), "10:30".ToTime());
        Assert.Equal(3000000000L, "3000000000".ToLong());
        Assert.Equal(3000000000L, "3000000000".ToNullableLong());

        // An acronym run stays together, so HTTP becomes http before the next word.
        Assert.Equal("http_request_id", "HTTPRequestId".ToSnakeCase());
        Assert.Equal("orderLine", "order_line".FromSnakeCaseToCamelCase());
        Assert.Equal("OrderLine", "order_line".FromSnakeCaseToPascalCase());
        Assert.Equal("OrderLine", "ORDER-LINE".FromKebabCaseToPascalCase());
        // The leading capitals are lowered up to the last one before a lowercase letter, giving
        // htmlParser.
        Assert.Equal("htmlParser", "HTMLParser".ToCamelCase());
        Assert.Equal("Hello World", "hELLO WORLD".ToTitleCase());
        // The input is trimmed, its first letter raised and the rest lowered.
        Assert.Equal("Mcdonald", " mcDONALD".CapFirst());
        // The first and last characters are kept and the rest are masked with stars.
        Assert.Equal("s****t", "secret".Scramble());
        // A trailing separator yields a final empty item.
        Assert.Equal(["a", "b", ""], "a,b,".Split(c => c == ','));
    }

    [Fact]
    public void NormalizeReplacesWholeTokensAndTidiesSpacing()
    {
        // The rule dictionary ignores case, so st and n match the rules for st and N.
        var rules = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "st", "Street" }, { "N", "North" } };

        // Only whole tokens are replaced, so Main and East are untouched. Then spaces inside
        // brackets, around hyphens and before commas are removed, and double spaces collapse to
        // one.
        Assert.Equal("Main Street (North)-East,", "Main  st ( n ) - East ,".Normalize(rules));
        // Leading and trailing hyphens are removed. st inside Stone is not a whole token, so Stone
        // stays as it is.
        Assert.Equal("Stone", "- Stone -".Normalize(rules));
    }

    [Fact]
    public void SubstringsAndCountsFollowTheirRules()
    {
        Assert.Equal("path", "path/to".StringBefore("/"));
        // A separator at the start gives an empty string.
        Assert.Equal("", "/to".StringBefore("/"));
        // Without the separator the whole input is returned.
        Assert.Equal("no separator", "no separator".StringBefore("/"));
        Assert.Equal("to/file", "path/to/file".StringAfter("/"));
        Assert.Equal("", "path/".StringAfter("/"));
        // Empty input is rejected with ArgumentNullException.
        Assert.Throws<ArgumentNullException>(() => "".StringAfter("/"));
        // Counting does not overlap, so aaaa holds aa twice, not three times.
        Assert.Equal(2, "aaaa".Occurrences("aa"));
        Assert.Equal(3, "banana".Occurrences('a'));
        // Leading spaces are trimmed before the text is cut to three characters.
        Assert.Equal("abc", "  abcdef ".EnsureStringLength(3));
        // Each control character becomes a space, so CR LF becomes two spaces.
        Assert.Equal("a  b", "a\r\nb".ClearControlCharacters());
        // Empty lines are dropped.
        Assert.Equal(["a", "b"], "a\n\nb".SplitOnCarriageReturn());
        Assert.True("::1".IsValidIpAddress());
        // A bare 1 is not accepted as an IP address.
        Assert.False("1".IsValidIpAddress());
    }

    [Fact]
    public void IsoAndFormattedDatesParseOrFallBack()
    {
        Assert.Equal(new DateTime(2024, 3, 5), "2024-03-05".ConvertIsoToDateTime());
        Assert.Equal(DateTimeKind.Utc, "2024-03-05T10:00:00Z".ConvertIsoToDateTime().Kind);
        // Text not in ISO form falls back to today's date.
        Assert.Equal(DateTime.Today, "05/03/2024".ConvertIsoToDateTime());
        Assert.Equal(new DateTime(2024, 3, 5), "05-03-2024".ConvertToNullableDateTime("dd-MM-yyyy"));
        // The format is exact, so single digits do not fit dd or MM.
        Assert.Null("5-3-2024".ConvertToNullableDateTime("dd-MM-yyyy"));
        Assert.Equal(new DateTime(2024, 3, 5), "5-3-2024".ConvertToNullableDateTime("d-M-yyyy"));
        Assert.Null("xx-03-2024".ConvertToNullableDateTime("dd-MM-yyyy"));
        Assert.Null("bad".ConvertToNullableDateTime());
        Assert.Equal(new DateOnly(2026, 12, 14), "14-12-2026".ToDateOnlyWithFormat("dd-MM-yyyy"));
        Assert.Null("".ToNullableDateOnlyWithFormat("dd-MM-yyyy"));
        // Empty input gives null, but non-empty text in the wrong format throws FormatException.
        Assert.Throws<FormatException>(() => "2026-12-14".ToNullableDateOnlyWithFormat("dd-MM-yyyy"));
    }

    [Fact]
    public void SpansAndJsonTextParseWithDefaults()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

        Assert.Equal(42, "42".AsSpan().ToInteger());
        // 2147483648 is one past int.MaxValue, so the parse overflows and the fallback -1 is
        // returned.
        Assert.Equal(-1, "2147483648".AsSpan().ToInteger(-1));
        Assert.Equal(1.5, "1.5".AsSpan().ToNullableDouble());
        Assert.Null("".AsSpan().ToNullableDouble());
        // Enum parsing ignores case.
        Assert.Equal(DayOfWeek.Friday, "friday".AsSpan().ToEnum<DayOfWeek>());
        Assert.Equal(DayOfWeek.Monday, "someday".AsSpan().ToEnum(DayOfWeek.Monday));
        Assert.Null("someday".AsSpan().ToNullableEnum<DayOfWeek>());
        // Parse2 reads two digits from the given index, so positions 2 and 3 of 2024 give 24.
        // Parse1 reads one digit, giving 2 at position 0.
        Assert.Equal(24, "2024".AsSpan().Parse2(2));
        Assert.Equal(2, "2024".AsSpan().Parse1(0));

        Assert.True("{\"a\":[1,2]}".IsValidJson());
        Assert.False("{\"a\":".IsValidJson());
        // Whitespace alone is not valid JSON.
        Assert.False(" ".IsValidJson());
    }

    [Fact]
    public void StringListsJoinFilterAndShuffle()
    {
        IList<string> list = ["b", "", "a", null!];
        // Filtering changes the list in place, removing empty and null entries.
        list.FilterEmptyItems();
        Assert.Equal(["b", "a"], list);
        // Adding a list appends all of its items.
        list.Add(new List<string> { "c" });
        Assert.Equal("b, a, c", list.ToCsvString());
        Assert.Equal("b;a;c", list.ToSemiColonString());
        Assert.Equal(["b", "a", "c"], list.Clone());
        // Each item is camel-cased, so AB becomes ab.
        Assert.Equal(["ab"], new List<string> { "AB" }.ToCamelCase());

        // RandomizeList returns a new list and leaves the source order untouched.
        var shuffled = list.RandomizeList();
        Assert.Equal(["a", "b", "c"], shuffled.Order());
        Assert.Equal(["b", "a", "c"], list);
        Assert.Equal(2, new[] { "x", "y" }.RandomizeList().Count);
    }
}
