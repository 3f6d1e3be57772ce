using System;
using System.Collections.Generic;
using System.Linq;

namespace Prireto.Common.Core.Extensions;

/// <summary>
/// Extensions for Decimal and nullable decimal
/// </summary>
public static class DecimalExtensions
{
    /// <summary>
    /// Create a string representation of the decimal value for serialization to Json
    /// All decimal values will be shown with 2 decimal places, unless the integer value is identical
    /// </summary>
    /// <param name="value">Value to get identify decimal places in</param>
    /// <returns>A 2 precision string unless integer value is identical, in which case return 0 precision string</returns>
    public static string ToJsonString(this decimal value)
    {
        if (value.IsInteger())
        {
            // Integers are written without decimals, so 2.00m becomes "2" and 2.5m becomes "2.50".
            // The invariant culture keeps the decimal point whatever the current culture.
            return FormattableString.Invariant($"{value:F0}"); // 0 Precision string 
        }

        return FormattableString.Invariant($"{value:F2}"); // 2 Precision string  
    }
    
    /// <summary>
    /// Does this decimal value represent an integer
    /// </summary>
    /// <param name="value">The decimal to check</param>
    /// <returns>True if the decimal can be represented by an integer, false otherwise</returns>
    public static bool IsInteger(this decimal value)
    {
        // Compares values, not scale, so 2.00m counts as an integer.
        return value == Math.Truncate(value);
    }
    
    /// <summary>
    /// Converts a nullable decimal into a decimal, returning the empty value (decimal.MinValue) if null.
    /// </summary>
    public static decimal ToWTDecimal(this decimal? value)
    {
        // decimal.MinValue is the "empty" marker across these helpers.
        return value.HasValue ? value.Value : decimal.MinValue;
    }
    /// <summary>
    /// Converts a decimal into a double.
    /// </summary>
    public static double ToDouble(this decimal value)
    {
        return Convert.ToDouble(value);
    }

    public static int ToInteger(this decimal value)
    {
        // Convert.ToInt32 rounds to even, so 2.5 gives 2 and 3.5 gives 4; values outside int range
        // throw OverflowException.
        return Convert.ToInt32(value);
    }

    /// <summary>
    /// Converts a decimal into a nullable decimal, returning null if the value is empty (decimal.MinValue).
    /// </summary>
    public static decimal? ToNullableDecimal(this decimal value)
    {
        return value == decimal.MinValue ? null : value;
    }

    /// <summary>
    /// If decimalValue is 0, empty (decimal.MinValue) or decimal.MaxValue, return null as a proper clean existence
    /// </summary>
    /// <param name="decimalValue"></param>
    /// <returns></returns>
    public static decimal? GetCleanValue(this decimal? decimalValue)
    {
        // Zero is treated like empty, so a real zero is also turned into null.
        return (decimalValue != null && decimalValue != 0 && decimalValue != decimal.MinValue && decimalValue != decimal.MaxValue ? decimalValue : default(decimal?));
    }

    /// <summary>
    /// Adds two nullable decimals.
    /// Empty values are treated as zero.
    /// </summary>
    public static decimal Add(this decimal? arg1, decimal? arg2)
    {
        // Null becomes zero here; MinValue and MaxValue are then turned into zero by DoAdd.
        var d1 = arg1.GetValueOrDefault();
        var d2 = arg2.GetValueOrDefault();

        return DoAdd(d1, d2);
    }

    /// <summary>
    /// Adds three nullable decimals.
    /// Empty values are treated as zero.
    /// </summary>
    public static decimal Add(this decimal? arg1, decimal? arg2, decimal? arg3)
    {
        var d1 = arg1.GetValueOrDefault();
        var d2 = arg2.GetValueOrDefault();
        var d3 = arg3.GetValueOrDefault();

        return DoAdd(d1, d2, d3);
    }

    /// <summary>
    /// Subtracts two decimal values, treating any empty decimal value as zero.
    /// </summary>
    public static decimal Subtract(this decimal arg1, decimal arg2)
    {
        arg1 = arg1.EnsureNonEmptyValue(0);
        arg2 = arg2.EnsureNonEmptyValue(0);

        var subtractionValue = arg1 - arg2;

        return subtractionValue;
    }

    /// <summary>
    /// Negates the supplied decimalValue and answers the result
    /// </summary>
    /// <param name="decimalValue">The decimal value to negate</param>
    /// <returns>The negated value</returns>
    public static decimal NegateValue(this decimal decimalValue)
    {
        // The empty marker stays empty; negating it would otherwise produce decimal.MaxValue.
        if (decimalValue == decimal.MinValue)
        {
            return decimal.MinValue;
        }

        return 0M - decimalValue;
    }

    public static decimal Add(this decimal arg1, decimal arg2)
    {
        return DoAdd(arg1, arg2);
    }

    public static decimal Add(this decimal arg1, decimal? arg2)
    {
        if (arg2 == null)
        {
            return arg1;
        }

        return DoAdd(arg1, arg2.Value);
    }

    private static decimal DoAdd(params decimal[] args)
    {
        // Each argument is cleaned before summing; a sum of real values can still overflow and
        // throw OverflowException.
        return args.Select(currentValue => currentValue.EnsureNonEmptyValue(0)).Aggregate(0m, decimal.Add);
    }

    public static decimal EnsureNonEmptyValue(this decimal value, decimal defaultValue)
    {
        // Math.Abs folds MinValue onto MaxValue, so both extremes count as empty.
        if (decimal.Compare(Math.Abs(value), decimal.MaxValue) == 0)
        {
            value = defaultValue;
        }

        return value;
    }

    public static decimal EnsureNonEmptyValue(this decimal? value, decimal defaultValue)
    {
        if (value == null)
        {
            return defaultValue;
        }

        if (decimal.Compare(Math.Abs(value.Value), decimal.MaxValue) == 0)
        {
            value = defaultValue;
        }

        return value.Value;
    }

    public static decimal Add(this IEnumerable<decimal> args)
    {
        if (args == null)
        {
            throw new ArgumentNullException(nameof(args));
        }

        return DoAdd(args.ToArray());
    }
}
