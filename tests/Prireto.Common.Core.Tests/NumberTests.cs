/*
 * Checks number extension helpers in which decimal.MinValue, decimal.MaxValue and null act as
 * empty markers. It also covers formatting, percentages, unsigned-to-signed conversion and list
 * joining. The culture is set explicitly because some of the formats depend on it.
 */
using System.Globalization;
using Prireto.Common.Core.Extensions;

namespace Prireto.Common.Core.Tests;

public class NumberTests
{
    [Fact]
    public void EmptyMarkersCountAsZeroInAddAndSubtract()
    {
        // decimal.MinValue is the empty marker, so adding to it works like adding to zero.
        decimal? empty = decimal.MinValue;

        Assert.Equal(5m, empty.Add(5m));
        Assert.Equal(3m, ((decimal?)null).Add(1m, 2m));
        // decimal.MaxValue is treated as empty as well, so it adds nothing.
        Assert.Equal(4m, 4m.Add(decimal.MaxValue));
        Assert.Equal(4m, 4m.Add((decimal?)null));
        // Subtracting from the MaxValue marker starts from zero, giving -2.
        Assert.Equal(-2m, decimal.MaxValue.Subtract(2m));
        Assert.Equal(6m, new[] { 1m, decimal.MinValue, 5m }.Add());
        Assert.Equal(7m, decimal.MinValue.EnsureNonEmptyValue(7m));
        Assert.Equal(7m, ((decimal?)null).EnsureNonEmptyValue(7m));
        Assert.Equal(-3m, 3m.NegateValue());
        // Negating the empty marker leaves the marker unchanged.
        Assert.Equal(decimal.MinValue, decimal.MinValue.NegateValue());
        Assert.Null(((decimal?)0m).GetCleanValue());
        Assert.Equal(decimal.MinValue, ((decimal?)null).ToWTDecimal());
        Assert.Null(decimal.MinValue.ToNullableDecimal());
        // A value this large is rejected and gives null.
        Assert.Null(((decimal?)150000000000000m).ToNullableDecimalValue());
        Assert.Equal(12.5m, ((decimal?)12.5m).ToNullableDecimalValue());
    }

    [Fact]
    public void NumbersFormatAsTextAndPercentages()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

        Assert.Equal("2", 2.00m.ToJsonString());
        Assert.Equal("2.50", 2.5m.ToJsonString());
        // Percentages truncate, so 2 of 3 gives 66. A zero total gives 0 instead of dividing by
        // zero.
        Assert.Equal(66, 2.ToPercentage(3));
        Assert.Equal(0, 2.ToPercentage(0));
        // The value is shown with one decimal place.
        Assert.Equal("1.2 Mib", 1.25.ToMibString());
        Assert.Equal("0.0 Mib", ((double?)null).ToMibString());
        // 1572864 bytes divided by 1024 twice gives 1.5.
        Assert.Equal(1.5, 1572864L.BytesToMegabytes());
        // The percentage text is capped at 100.
        Assert.Equal("100 %", 250L.ToPercString());
        Assert.Equal("1, 2, 3", new List<int> { 1, 2, 3 }.ToCsvString());
        Assert.Equal("4, 5", new List<long> { 4, 5 }.ToCsvString());
        Assert.True(5.IsBetween(5, 6));
        Assert.Null(int.MinValue.ToNullableInt());
        // The bits are reinterpreted, so the all-ones unsigned maximum becomes -1.
        Assert.Equal(-1, uint.MaxValue.UnsignedIntToSignedInt());
        Assert.Equal(-1L, ulong.MaxValue.UnsignedLongToSignedLong());
        Assert.Equal(0m, ((double?)null).ToDecimal());
        // 2.5 becomes 2, not 3.
        Assert.Equal(2, 2.5m.ToInteger());

        // Under a culture whose decimal separator is a comma, the JSON string still uses a dot.
        CultureInfo.CurrentCulture = new CultureInfo("nl-NL");
        Assert.Equal("2.50", 2.5m.ToJsonString());
    }
}
