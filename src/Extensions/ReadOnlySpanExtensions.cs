using System.Runtime.CompilerServices;

namespace Prireto.Common.Core.Extensions;

/// <summary>
/// Helpers never throw on invalid text; they return a default or null instead.
/// </summary>
public static class ReadOnlySpanExtensions {
    /// <summary>
    /// Parses the integer value of the items span of characters.
    /// </summary>
    /// <param name="item">The span of characters to parse.</param>
    /// <param name="defaultValue">The value to return if parsing if no valid int can be parsed.</param>
    /// <returns>The integer value of the items characters.</returns>
    public static int ToInteger(this ReadOnlySpan<char> item, int defaultValue = 0) {
        // Whitespace-only text is not empty, so it reaches TryParse, fails there and still returns
        // the default.
        if (item.IsEmpty) return defaultValue;
        // Text outside the int range, such as "2147483648", fails TryParse and gives the default
        // rather than throwing.
        return !int.TryParse(item, out var parse) ? defaultValue : parse;
    }

    /// <summary>
    /// Parses the double value of the item span of characters.
    /// </summary>
    /// <param name="item">The span of characters to parse.</param>
    /// <returns>The double value of the items characters or null if the span is empty or not a valid double.</returns>
    public static double? ToNullableDouble(this ReadOnlySpan<char> item) {
        if (item.IsEmpty) return null;
        // double.TryParse without a provider uses the current culture, so whether "1.5" or "1,5"
        // parses depends on the thread's culture.
        return !double.TryParse(item, out var parse) ? null : parse;
    }

    /// <summary>
    /// Parses the numeral value of the item span of characters and returns an enum from a given type.
    /// </summary>
    /// <param name="item">The characters to parse.</param>
    /// <param name="defaultValue">The value to return if the item is null or if the item can not be parsed to an enum value.</param>
    /// <typeparam name="TEnum">The type of enum value to parse and return.</typeparam>
    /// <returns>Returns the enum value denoted by the span of characters.</returns>
    public static TEnum ToEnum<TEnum>(this ReadOnlySpan<char> item, TEnum defaultValue = default) where TEnum : struct {
        if (item.IsEmpty) return defaultValue;

        // Names match without regard to case, and numeric text also parses: "3" yields the member
        // with value 3, and a number no member defines is still returned as that value rather than
        // the default.
        return !Enum.TryParse(item, true, out TEnum parse) ? defaultValue : parse;
    }
    
    /// <summary>
    /// Parses the numeral value of the item span of characters and returns an enum from a given type.
    /// </summary>
    /// <param name="item">The characters to parse.</param>
    /// <typeparam name="TEnum">The type of enum value to parse and return.</typeparam>
    /// <returns>Returns the enum value denoted by the span of characters.</returns>
    public static TEnum? ToNullableEnum<TEnum>(this ReadOnlySpan<char> item) where TEnum : struct {
        if (item.IsEmpty) return null;

        // Same rules as ToEnum, so numeric text with no defined member still yields a value
        // instead of null.
        return !Enum.TryParse(item, true, out TEnum parse) ? null : parse;
    }

    /// <summary>
    /// Parses two characters and returns the integer value.
    /// </summary>
    /// <param name="span">The span of characters containing the characters to parse.</param>
    /// <param name="start">The starting index of the span containing the characters that need to be parsed.</param>
    /// <returns>The integer value that occupies two characters (0-99).</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int Parse2(this ReadOnlySpan<char> span, int start) => (span[start] - '0') * 10 + (span[start + 1] - '0');

    /// <summary>
    /// Parses one character and returns the integer value.
    /// </summary>
    /// <param name="span">The span of characters containing the characters to parse.</param>
    /// <param name="start">The starting index of the span containing the character that need to be parsed.</param>
    /// <returns>The integer value that occupies one characters (0-9).</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int Parse1(this ReadOnlySpan<char> span, int start) => span[start] - '0';
}
