/*
 * Small conversions and range checks on int values.
 */
using JetBrains.Annotations;
using System;

namespace Prireto.Common.Core.Extensions;

public static class IntegerExtensions
{
    /// <summary>
    /// Throws OverflowException outside -32768 to 32767.
    /// </summary>
    public static short ToShort(this int intValue)
    {
        return Convert.ToInt16(intValue);
    }

    /// <summary>
    /// int.MinValue is treated as no value and becomes null.
    /// </summary>
    public static int? ToNullableInt(this int value)
    {
        return value == int.MinValue ? null : value;
    }

    /// <summary>
    /// Floors, so 2 of 3 gives 66; a total of zero or less gives 0.
    /// </summary>
    public static int ToPercentage(this int value, int total)
    {
        if (total <= 0)
            return 0; // Handle division by zero or invalid total

        // Floor then convert to int to remove decimals
        return Convert.ToInt32(Math.Floor((double)value / total * 100));
    }

    /// <summary>
    /// Inclusive at both ends; always false when minNumber exceeds maxNumber.
    /// </summary>
    public static bool IsBetween(
        this int thisNumber,
        int minNumber,
        int maxNumber)
    {
        return thisNumber <= maxNumber && thisNumber >= minNumber;
    }
}
