/*
 * Reduces a list of durations to one millisecond figure: the average, maximum, minimum or total.
 * Every method throws ArgumentException for a null or empty list rather than returning 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prireto.Common.Core.Extensions
{
    public static class TimeSpanListExtensions
    {
        public static double GetAverageInMilliseconds(this IList<TimeSpan> timeSpans)
        {
            if (timeSpans == null || !timeSpans.Any())
            {
                throw new ArgumentException("Collection must not be null or empty", nameof(timeSpans));
            }

            // Works in fractional milliseconds, so parts below a millisecond are kept. For 100 ms
            // and 300 ms the sum is 400 and the average is 200.
            double sumOfMilliseconds = timeSpans.Sum(ts => ts.TotalMilliseconds);

            // Calculate the average
            double average = sumOfMilliseconds / timeSpans.Count();

            // Return the average directly as double
            return average;
        }
        /// <summary>
        /// Compares TotalMilliseconds, so the result is a double rather than a TimeSpan.
        /// </summary>
        public static double GetMaxInMilliseconds(this IList<TimeSpan> timeSpans)
        {
            if (timeSpans == null || !timeSpans.Any())
            {
                throw new ArgumentException("Collection cannot be null or empty.", nameof(timeSpans));
            }

            // Find and return the maximum TimeSpan
            return timeSpans.Max(ts => ts.TotalMilliseconds);
        }
        public static double GetMinInMilliseconds(this IList<TimeSpan> timeSpans)
        {
            if (timeSpans == null || !timeSpans.Any())
            {
                throw new ArgumentException("Collection cannot be null or empty.", nameof(timeSpans));
            }

            // Find and return the minimum TimeSpan
            return timeSpans.Min(ts => ts.TotalMilliseconds);
        }
        /// <summary>
        /// The total is a double in milliseconds. For example, 1.5 s and 250 ms give 1750.
        /// </summary>
        public static double GetSumInMilliseconds(this IList<TimeSpan> timeSpans)
        {
            if (timeSpans == null || !timeSpans.Any())
            {
                throw new ArgumentException("Collection cannot be null or empty.", nameof(timeSpans));
            }

            // Sum up the milliseconds of all TimeSpans
            return timeSpans.Sum(ts => ts.TotalMilliseconds);
        }

    }
}
