/*
 * Pins down the behaviour of the TypeConverter utilities with xUnit facts built on a small Status
 * enum whose members start at 1 and one of which carries a Description attribute. The facts cover
 * parsing text into enums, dates, numbers and bools, the fallback each method takes on bad or
 * empty input, and the conversion between objects and text, where minimum values and NaN act as
 * markers for empty.
 */
using System.ComponentModel;
using System.Globalization;
using TypeConverter = Prireto.Common.Core.Utils.TypeConverter;

namespace Prireto.Common.Core.Tests;

public class TypeConverterTests
{
    public enum Status
    {
        [Description("In progress")]
        Busy = 1,
        Done = 2,
        Failed = 3,
    }

    [Fact]
    public void TextBecomesEnumsDatesNumbersAndBools()
    {
        // The culture is set to invariant so that "1.5" keeps its decimal point and "03/05/2024"
        // is read as month/day, giving the same result on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

        Assert.Equal(Status.Done, TypeConverter.StringToEnum("done", Status.Busy));
        Assert.Equal(Status.Failed, TypeConverter.StringToEnum("3", Status.Busy));
        // Matching against the Description text ignores case: "in PROGRESS" still finds Busy.
        Assert.Equal(Status.Busy, TypeConverter.StringToEnum("in PROGRESS", Status.Done));
        Assert.Equal(Status.Done, TypeConverter.StringToEnum("unknown", Status.Done));
        Assert.Equal(new DateTime(2024, 3, 5), TypeConverter.StringToDateTime("2024-03-05", DateTime.MinValue));
        // StringToDate keeps only the date part, so the 10:30 time is dropped and the result is
        // midnight.
        Assert.Equal(new DateTime(2024, 3, 5), TypeConverter.StringToDate("03/05/2024 10:30", DateTime.MinValue));
        Assert.Equal(12, TypeConverter.StringToInt("12", 0));
        Assert.Equal(1.5m, TypeConverter.StringToDecimal("1.5", 0m));
        Assert.Equal(2.5, TypeConverter.StringToDouble("2.5", 0));
        Assert.True(TypeConverter.StringToBool(" yes ", false));
    }

    [Fact]
    public void ConversionsFallBackToTheirDefaults()
    {
        Assert.Null(TypeConverter.NullableStringToEnum("", Status.Done));
        Assert.Equal(Status.Done, TypeConverter.NullableStringToEnum("nope", Status.Done));
        // Unlike the overloads that take a default, this one throws on an unknown name.
        Assert.Throws<ArgumentException>(() => TypeConverter.StringToEnum<Status>("nope"));
        Assert.Equal(Status.Busy, TypeConverter.DescriptionStringToEnum("In progress", Status.Done));
        Assert.Equal(Status.Done, TypeConverter.StringToEnum(typeof(Status), "2"));
        Assert.Equal(Status.Failed, TypeConverter.StringToEnum(typeof(Status), "9", Status.Failed));
        // Status has no member with value 0, and the expected default is Busy, its lowest member.
        Assert.Equal(Status.Busy, TypeConverter.GetDefaultEnumValue<Status>());
        Assert.Equal(Status.Failed, TypeConverter.CharToEnum<Status>('F'));
        Assert.Equal(Status.Done, TypeConverter.CharToEnum(typeof(Status), "Xyz", Status.Done));
        Assert.Equal(Status.Failed, TypeConverter.GetEnumFromInteger(3, Status.Busy));
        Assert.Equal(Status.Busy, TypeConverter.GetEnumFromInteger(9, Status.Busy));

        Assert.Equal(5, TypeConverter.StringToInt("x", 5));
        Assert.Null(TypeConverter.StringToNullableInt("x"));
        Assert.Equal((short)4, TypeConverter.StringToInt16("", 4));
        // An empty string yields the default of 4, but non-numeric text throws here, unlike
        // StringToInt, which falls back to its default.
        Assert.Throws<FormatException>(() => TypeConverter.StringToInt16("x", 4));
        Assert.Equal(DateTime.MinValue, TypeConverter.StringToDateTime("nope", DateTime.MinValue));
        Assert.Null(TypeConverter.StringToNullableDateTime("nope"));
        // Unrecognised text gives false rather than null; only empty text gives null.
        Assert.False(TypeConverter.StringToNullableBool("maybe"));
        Assert.Null(TypeConverter.StringToNullableBool(""));
        Assert.Equal(new DateTime(2024, 1, 15, 10, 30, 45, 123), TypeConverter.ISOStringToNullableDate("2024-01-15T10:30:45.123"));
        // Month 13 is out of range, so the parse fails and null is returned rather than an
        // exception.
        Assert.Null(TypeConverter.ISOStringToNullableDate("2024-13-45"));
        // Two fractional digits are read as hundredths, so ".12" becomes 120 milliseconds.
        Assert.Equal(new DateTime(2024, 1, 15, 10, 30, 45, 120), TypeConverter.ISOStringToNullableDate("2024-01-15T10:30:45.12"));
    }

    [Fact]
    public void ObjectsRoundTripThroughTextWithEmptyMarkers()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

        Assert.Equal(12.5m, TypeConverter.GetObjectFromString("12.5", typeof(decimal)));
        Assert.Equal(7, TypeConverter.GetObjectFromString("7", typeof(short)));
        // int.MinValue is the empty marker for integers, so parsing its text yields null instead
        // of the number.
        Assert.Null(TypeConverter.GetObjectFromString(int.MinValue.ToString(), typeof(int)));
        Assert.Null(TypeConverter.GetObjectFromString("NaN", typeof(double)));
        Assert.Equal(new DateTime(2024, 3, 5), TypeConverter.GetObjectFromString("2024-03-05", typeof(DateTime)));
        Assert.Equal(false, TypeConverter.GetObjectFromString("maybe", typeof(bool)));
        // A nullable target type is not converted, so even valid text gives null.
        Assert.Null(TypeConverter.GetObjectFromString("1", typeof(int?)));

        // A DateTime is written in ISO form with a trailing Z, without milliseconds.
        Assert.Equal("2024-03-05T10:00:00Z", TypeConverter.GetStringFromObject(new DateTime(2024, 3, 5, 10, 0, 0)));
        Assert.Equal("", TypeConverter.GetStringFromObject(DateTime.MinValue));
        // A Guid is not converted to text and comes back as an empty string.
        Assert.Equal("", TypeConverter.GetStringFromObject(Guid.NewGuid()));
        Assert.Equal("42", TypeConverter.GetStringFromObject(42L));
        Assert.Equal("AQI=", TypeConverter.ByteArrayToBase64String(new byte[] { 1, 2 }));
        Assert.True(TypeConverter.IsEmptyOrMinValue(decimal.MinValue));
        // decimal.MinValue counts as empty but double.MinValue does not.
        Assert.False(TypeConverter.IsEmptyOrMinValue(double.MinValue));
    }
}
