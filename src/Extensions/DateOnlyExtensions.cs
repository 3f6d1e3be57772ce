/*
 * Parses strings into DateOnly with an exact format. The nullable variant returns null for null or
 * empty input, and both methods let ParseExact throw on any other mismatch.
 */
using System;

namespace Prireto.Common.Core.Extensions
{
    public static class DateOnlyExtensions
    {
        public static DateOnly? ToNullableDateOnlyWithFormat(this string dateStr, string format)
        {
            if (string.IsNullOrEmpty(dateStr))
            {
                return null;
            }
            return DateOnly.ParseExact(dateStr, format);
        }

        public static DateOnly ToDateOnlyWithFormat(this string dateStr, string format)
        {
            return DateOnly.ParseExact(dateStr, format);
        }
    }
}
