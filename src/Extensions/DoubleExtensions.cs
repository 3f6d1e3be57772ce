using System;

namespace Prireto.Common.Core.Extensions;

/// <summary>
/// Extensions for Double and nullable Double
/// </summary>
public static class DoubleExtensions
{
    /// <summary>
    /// Converts a double to a Decimal.
    /// </summary>
    public static decimal ToDecimal(this double value)
    {
        return Convert.ToDecimal(value);
    }

    /// <summary>
    /// Converts a double? to a Decimal or Zero if NULL.
    /// </summary>
    public static decimal ToDecimal(this double? value)
    {
        // A null double? becomes 0; NaN, infinities and values beyond decimal range throw
        // OverflowException.
        return Convert.ToDecimal(value);
    }

    /// <summary>
    /// Converts a megabyte count to a string representation.
    /// </summary>
    public static string ToMibString(this double? megabytes)
    {
        if (!megabytes.HasValue)
        {
            megabytes = 0;
        }

        // Rounds to even in double, so 2.25 can come out as 2.2.
        megabytes = Math.Round((double)megabytes, 1);

        return megabytes.Value.ToString("F1") + " Mib";
    }

    /// <summary>
    /// Converts a megabyte count to a string representation.
    /// </summary>
    public static string ToMibString(this double megabytes)
    {
        megabytes = Math.Round(megabytes, 1);

        return megabytes.ToString("F1") + " Mib";
    }

    public static double GetRandomNumber(double minimum, double maximum)
    {
        // A new Random per call; many calls in a tight loop are not meant to form a reproducible
        // sequence.
        var random = new Random();

        return random.NextDouble() * (maximum - minimum) + minimum;
    }
}
