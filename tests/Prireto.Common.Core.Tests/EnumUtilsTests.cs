/*
 * Checks that the enum helpers turn members into dropdown items and choose a default value, using
 * three small enums whose attributes cover each case. Colour covers the label and operator rules,
 * and Level and Size cover the default rules.
 */
using System.ComponentModel;
using Prireto.Common.Core.Attributes;
using Prireto.Common.Core.Extensions;

namespace Prireto.Common.Core.Tests;

public class EnumUtilsTests
{
    /// <summary>
    /// Blue has no attributes, so the tests expect its label to fall back to the member name.
    /// </summary>
    public enum Colour
    {
        [Description("Bright red")]
        [Operators("warm")]
        Red = 1,

        [DescriptionAndName("Leaf green", "green")]
        [Operators("cool", "natural")]
        Green = 2,

        Blue = 4,
    }

    /// <summary>
    /// The members are declared out of value order, so the default rule has to find None by its
    /// zero value rather than by its position.
    /// </summary>
    public enum Level { Low = 3, None = 0, High = 5 }

    [DefaultValue(Size.Large)]
    public enum Size { Small, Large }

    [Fact]
    public void DropdownsTakeTheirLabelsFromTheAttributes()
    {
        var items = EnumUtils.ToDropdownResponses<Colour>("colours");
        Assert.Equal(["Bright red", "Leaf green", "Blue"], items.Select(i => i.Label));
        Assert.Equal([1, 2, 4], items.Select(i => i.Value));
        Assert.All(items, i => Assert.Equal("colours", i.Category));

        // With hasNameField set, Red's plain Description is ignored and its member name becomes
        // the label. Green's DescriptionAndName still gives its description as the label plus a
        // separate Name.
        var named = EnumUtils.ToDropdownResponses<Colour>("colours", hasNameField: true);
        Assert.Equal(["Red", "Leaf green", "Blue"], named.Select(i => i.Label));
        Assert.Equal("green", named[1].Name);

        // The operator match ignores case: COOL finds Green's lowercase cool.
        var cool = EnumUtils.ToOperatorDropdownResponses<Colour>("COOL", "colours");
        Assert.Equal("Leaf green", Assert.Single(cool).Label);
        Assert.Equal("Bright red", Colour.Red.ToDescriptionString());
        Assert.Equal("Blue", Colour.Blue.ToDescriptionString());
    }

    [Fact]
    public void DefaultValueIsTheAttributeThenZeroThenTheLowestValue()
    {
        Assert.Equal(Size.Large, EnumUtils.GetDefaultValue<Size>());
        Assert.Equal(Level.None, EnumUtils.GetDefaultValue<Level>());
        // Colour has no DefaultValue attribute and no zero member, so the lowest value, Red = 1,
        // is expected.
        Assert.Equal(Colour.Red, EnumUtils.GetDefaultValue<Colour>());
    }
}
