using System;
using System.Collections.Generic;
using System.Globalization;

namespace Prireto.Common.Core.Extensions;

/// <summary>
/// Extension methods for DateTime
/// </summary>
public static class DateTimeExtensions
{
    /// <summary>
    /// Convert DateTime? to DateTime, returning DateTime.Now if null
    /// </summary>
    /// <param name="nullableDateTime">The nullable DateTime</param>
    /// <returns>A DateTime value</returns>
    public static DateTime ToDateTime(this DateTime? nullableDateTime)
    {
        // A null input yields the current local time, so two calls on the same null give different
        // results.
        if (nullableDateTime == null)
        {
            return DateTime.Now;
        }

        return nullableDateTime.Value;
    }

    /// <summary>
    /// Converts the DateTime to a short ISO string with colons replaced by underscores
    /// </summary>
    /// <param name="dateTime">The DateTime to convert</param>
    /// <returns>The DateTime string value</returns>
    public static string GetDateTimeString(this DateTime dateTime)
    {
        // Colons are replaced so the result can be used where colons are not allowed, e.g.
        // 2024-03-05 14:07 becomes "20240305T14_07".
        return dateTime.ToShortISODateTimeString().Replace(":", "_");
    }

    /// <summary>
    /// Gets the next X minute mark
    /// </summary>
    /// <param name="dateTime">The DateTime</param>
    /// <param name="xMinutes">The current mark in minutes</param>
    /// <returns></returns>
    public static DateTime GetNextXMinuteMark(this DateTime dateTime, int xMinutes)
    {
        // A time already exactly on a mark is returned as is; anything past it, even by a
        // millisecond, moves to the next mark. xMinutes of zero throws DivideByZeroException.
        if (dateTime.Minute % xMinutes == 0 && dateTime.Second == 0 && dateTime.Millisecond == 0)
        {
            return dateTime;
        }

        // Example with xMinutes 15: 10:07:42 gives 15 - 7 = 8 minutes, so 10:15:42, then seconds
        // and milliseconds are dropped to give 10:15:00. Sub-millisecond ticks are kept.
        var minutesDifference = xMinutes - (dateTime.Minute % xMinutes);
        var nextXTime = dateTime.AddMinutes(minutesDifference);
        // Seconds and milliseconds are removed after the minute step, so the minute step alone
        // decides the mark.
        nextXTime = nextXTime.AddSeconds(-nextXTime.Second).AddMilliseconds(-nextXTime.Millisecond);

        return nextXTime;
    }

    /// <summary>
    /// Returns the next 10 minute period
    /// </summary>
    /// <param name="dateTime"></param>
    /// <returns></returns>
    public static DateTime GetNext10MinuteMark(this DateTime dateTime)
    {
        // Same rule as GetNextXMinuteMark with a fixed 10-minute step; 10:20:00.000 is returned
        // unchanged, 10:20:00.001 becomes 10:30:00.
        if (dateTime.Minute % 10 == 0 && dateTime.Second == 0 && dateTime.Millisecond == 0)
        {
            return dateTime;
        }

        var minutesDifference = 10 - (dateTime.Minute % 10);
        var next10Time = dateTime.AddMinutes(minutesDifference);
        next10Time = next10Time.AddSeconds(-next10Time.Second).AddMilliseconds(-next10Time.Millisecond);

        return next10Time;
    }


    /// <summary>
    /// Returns the next 30 minute period
    /// </summary>
    /// <param name="dateTime"></param>
    /// <returns></returns>
    public static DateTime GetNext30MinuteMark(this DateTime dateTime)
    {
        // Same rule with a fixed 30-minute step; 10:31 becomes 11:00.
        if (dateTime.Minute % 30 == 0 && dateTime.Second == 0 && dateTime.Millisecond == 0)
        {
            return dateTime;
        }

        var minutesDifference = 30 - (dateTime.Minute % 30);
        var next30Time = dateTime.AddMinutes(minutesDifference);
        next30Time = next30Time.AddSeconds(-next30Time.Second).AddMilliseconds(-next30Time.Millisecond);

        return next30Time;
    }
    
    /// <summary>
    /// Ensures the DateTime is treated as Unspecified
    /// TimeZones are not implemented across the system
    /// So all dates should be treated similarly (as unspecified)
    /// Only do this if the date is not already unspecified
    /// </summary>
    /// <param name="dateTime">The nullable DateTime</param>
    public static DateTime? SetKindUnspecified(this DateTime? dateTime)
    {
        if (dateTime.HasValue)
        {
            return dateTime.Value.SetKindUnspecified();
        }

        return dateTime;
    }

    /// <summary>
    /// Ensures the DateTime is treated as Unspecified
    /// TimeZones are not implemented across the system
    /// So all dates should be treated similarly (as unspecified)
    /// Only do this if the date is not already unspecified
    /// </summary>
    /// <param name="dateTime">The DateTime to convert</param>
    public static DateTime SetKindUnspecified(this DateTime dateTime)
    {
        if (dateTime.Kind == DateTimeKind.Unspecified)
        {
            return dateTime;
        }
        
        // SpecifyKind keeps the ticks and changes only the Kind, so no time-zone shift is applied.
        return DateTime.SpecifyKind(dateTime, DateTimeKind.Unspecified);
    }

    /// <summary>
    /// Ensures the DateTime is treated as UTC
    /// </summary>
    /// <param name="dateTime">The nullable DateTime</param>
    public static DateTime? SetKindUtc(this DateTime? dateTime)
    {
        return dateTime == null ? null : dateTime.Value.SetKindUtc();
    }

    /// <summary>
    /// Ensures the DateTime is treated as UTC
    /// </summary>
    /// <param name="dateTime">The DateTime to convert</param>
    public static DateTime SetKindUtc(this DateTime dateTime)
    {
        // Only the Kind flag changes; a local time is relabelled as UTC, not converted.
        return dateTime.Kind == DateTimeKind.Utc ? dateTime : DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
    }
    
    /// <summary>
    /// Used to compare a possibly null DateTime against another possibly null DateTime (in DB, Null = MinDate) 
    /// </summary>
    /// <param name="value">The value to compare from</param>
    /// <param name="compareTo">The possible date to compare</param>
    /// <returns></returns>
    public static int Compare(this DateTime? value, DateTime? compareTo)
    {
        // Null sorts before any value, so a null never compares equal to a real date,
        // DateTime.MinValue included.
        if (value == null && compareTo == null)
        {
            return 0;
        }

        if (value == null && compareTo.HasValue)
        {
            return -1;
        }

        if (value.HasValue && compareTo == null)
        {
            return 1;
        }

        if (value.HasValue && compareTo.HasValue)
        {
            return DateTime.Compare(value.Value, compareTo.Value);
        }

        // Unreachable, since the four branches above cover every null/value pair; kept to satisfy
        // the compiler.
        return 0;
    }

    public static DateTime Round(this DateTime value, TimeSpan unit)
    {
        // The two-argument form uses banker's rounding, so a time exactly halfway rounds to the
        // even multiple of the unit.
        return value.Round(unit, MidpointRounding.ToEven);
    }

    public static DateTime Round(this DateTime value, TimeSpan unit, MidpointRounding style)
    {
        if (unit <= TimeSpan.Zero)
        {
            throw new ArgumentOutOfRangeException(nameof(unit), "value must be positive");
        }

        // Decimal division keeps the fractional part of the tick ratio exactly, where long
        // division would truncate before rounding. Example: 10:07:30 with a 15-minute unit is 40.5
        // units, which rounds to even 40, giving 10:00.
        var halfRound = Math.Round((decimal)value.Ticks / unit.Ticks, style);
        var rounded = (long) halfRound * unit.Ticks;
        
        // The result is built from ticks alone, so the input Kind is not kept and comes back
        // Unspecified.
        return new DateTime(rounded);
    }

    /// <summary>
    /// Converts a nullable DateTime into a DateTime, returning the min value if null.
    /// </summary>
    public static DateTime ToWTDateTime(this DateTime? date)
    {
        // Null maps to DateTime.MinValue, the "empty" marker that ToNullableDateTime and IsNull
        // treat as null.
        return date.HasValue ? date.Value : DateTime.MinValue;
    }

    /// <summary>
    /// Converts a DateTime into a nullable DateTime, returning null for the min value.
    /// </summary>
    public static DateTime? ToNullableDateTime(this DateTime date)
    {
        return date == DateTime.MinValue ? null : date;
    }

    /// <summary>
    /// Converts a date and time string into date time.
    /// </summary>
    /// <param name="date">The date.</param>
    /// <param name="timeStr">The time string.</param>
    /// <returns></returns>
    public static DateTime BuildTimeStamp(this DateTime date, string timeStr)
    {
        string format = "HH:mm";
        // Any string longer than five characters is parsed as "HH:mm:ss"; other lengths or layouts
        // make ParseExact throw FormatException.
        if (timeStr.Length > 5)
        {
            format = "HH:mm:ss";
        }

        DateTime actualTime = DateTime.ParseExact(timeStr, format, CultureInfo.InvariantCulture);

        // Only the calendar date of the input is kept; the result is Unspecified and drops
        // milliseconds.
        return new DateTime(date.Year, date.Month, date.Day, actualTime.Hour, actualTime.Minute, actualTime.Second);
    }

    /// <summary>
    /// Combines two dates, returning the time of the time parameter.
    /// </summary>
    public static DateTime CombineWithTime(this DateTime date, DateTime time)
    {
        return new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second, time.Millisecond);
    }
    
    /// <summary>
    /// Removes all the ticks for a milliseconds from a DateTime
    /// </summary>
    /// <param name="date"></param>
    /// <returns>returns a new DateTime without milliseconds</returns>
    public static DateTime StripMilliSeconds(this DateTime date)
    {
        // Subtracting the remainder of ticks per second drops milliseconds and sub-millisecond
        // ticks while keeping the Kind.
        return new DateTime(date.Ticks - (date.Ticks % TimeSpan.TicksPerSecond), date.Kind);
    }
    
    /// <summary>
    ///     Allows execution to only continue if the workDate is in the period
    /// </summary>
    /// <param name="period">If end date is null, the date is assumed to be infinitely long</param>
    public static bool DateInPeriod(this DateTime workDate, Period period)
    {
        var result = false;

        // Only the date parts are compared, so any time on the start or end day counts as inside.
        if (workDate.Date >= period.Start.Date)
        {
            // An end on DateTime.MinValue's date means the period has no end.
            if (period.End.Date == DateTime.MinValue)
            {
                result = true;
            }
            else
            {
                result = workDate.Date <= period.End.Date;
            }
        }

        return result;
    }

    /// <summary>
    ///     Determines whether the given wordDate falls with the date range specified
    /// </summary>
    /// <param name="workDate">      The date being checked for the date range</param>
    /// <param name="beginPeriod"> The begin date of the date range</param>
    /// <param name="endPeriod">  The end date of the date range, if supplied as MinValue for it is treated as infinitely long</param>
    /// <returns> True If the the wordDate falls with the date range specified, false otherwise</returns>
    public static bool DateInPeriod(this DateTime workDate, DateTime beginPeriod, DateTime endPeriod)
    {
        var result = false;

        if (workDate.Date >= beginPeriod.Date)
        {
            if (endPeriod.Date == DateTime.MinValue)
            {
                result = true;
            }
            else
            {
                result = workDate.Date <= endPeriod.Date;
            }
        }

        return result;
    }

    /// <summary>
    ///     Determines whether the given wordDate falls with the date range specified
    /// </summary>
    /// <param name="workDate">      The date being checked for the date range</param>
    /// <param name="beginPeriod">  The begin date of the date range</param>
    /// <param name="endPeriod">    The end date of the date range, if supplied as MinValue or null for it is treated as infinitely long</param>
    /// <returns> True If the the wordDate falls with the date range specified, false otherwise</returns>
    public static bool DateInPeriod(this DateTime? workDate, DateTime beginPeriod, DateTime endPeriod)
    {
        if (workDate == null)
        {
            return false;
        }
        var result = false;

        if (workDate.Value.Date >= beginPeriod.Date)
        {
            if (endPeriod.Date == DateTime.MinValue)
            {
                result = true;
            }
            else
            {
                result = workDate.Value.Date <= endPeriod.Date;
            }
        }

        return result;
    }

    /// <summary>
    ///     Determines whether the given wordDate falls with the date range specified
    /// </summary>
    /// <param name="workDate">     The date being checked for the date range</param>
    /// <param name="beginPeriod"> The begin date of the date range</param>
    /// <param name="endPeriod">    The end date of the date range, if supplied as MinValue it is treated as infinitely long</param>
    /// <returns> True If the the wordDate falls with the date range specified, false otherwise</returns>
    public static bool DateInPeriod(this DateTime workDate, DateTime beginPeriod, DateTime? endPeriod)
    {
        // A null end becomes MinValue, so null and MinValue both mean no end.
        var end = endPeriod ?? DateTime.MinValue;
        var result = false;

        if (workDate.Date >= beginPeriod.Date)
        {
            if (end == DateTime.MinValue)
            {
                result = true;
            }
            else
            {
                // end is compared without .Date, so an end with a time of day excludes the end day
                // itself; for example an end of 2024-01-31 00:00 still includes 2024-01-31 because
                // workDate.Date is midnight, but 2024-01-31 08:00 gives the same result.
                result = (workDate.Date <= end);
            }
        }

        return result;
    }

    /// <summary>
    ///     Determines whether the given wordDateTime falls with the date time range specified
    /// </summary>
    /// <param name="workDateTime">     The date being checked for the date time range</param>
    /// <param name="beginPeriod"> The begin date of the date time range</param>
    /// <param name="endPeriod">    The end date of the date time range, if supplied as MinValue it is treated as infinitely long</param>
    /// <returns> True If the the wordDateTime falls with the date time range specified, false otherwise</returns>
    public static bool DateTimeInPeriod(this DateTime workDateTime, DateTime beginPeriod, DateTime endPeriod)
    {
        var result = false;

        // Unlike DateInPeriod, the full time is compared, but open-endedness is still decided by
        // endPeriod's date only.
        if (workDateTime >= beginPeriod)
        {
            if (endPeriod.Date == DateTime.MinValue)
            {
                result = true;
            }
            else
            {
                result = workDateTime <= endPeriod;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the current quarter
    /// </summary>
    /// <param name="date"></param>
    /// <returns> month as Jan, April, July Oct.  year</returns>
    public static DateTime BeginOfQuarter(this DateTime date)
    {
        var year = date.Year;
        var month = date.Month;
        // Each month is mapped to the first month of its quarter; the result is Unspecified and at
        // midnight.
        if (month < 4 && month > 0)
        {
            month = 1;
        }

        if (month < 7 && month > 3)
        {
            month = 4;
        }

        if (month < 10 && month > 6)
        {
            month = 7;
        }

        if (month < 13 && month > 9)
        {
            month = 10;
        }

        return new DateTime(year, month, 1);
    }

    /// <summary>
    ///     Returns the beginning of this week (Sunday)
    /// </summary>
    /// <param name="date">The date</param>
    /// <returns>The date value this week started</returns>
    public static DateTime BeginOfWeek(this DateTime date)
    {
        // this assumes the first day is Sunday
        return date.AddDays(-(int) date.DayOfWeek).Date;
    }

    /// <summary>
    /// Year start at midnight with Unspecified kind, whatever the input kind.
    /// </summary>
    public static DateTime BeginOfYear(this DateTime date)
    {
        return new DateTime(date.Year, 1, 1);
    }

    public static DateTime BeginOfWeek(this DateTime date, int weeksAgo)
    {
        var startOfWeek = date.BeginOfWeek();
        // weeksAgo of 0 gives this week's Sunday; negative values move forward.
        var weeksSpan = TimeSpan.FromDays(7*weeksAgo);

        return (startOfWeek - weeksSpan).Date;
    }

    public static DateTime BeginOfWeek(this DateTime date, DayOfWeek startOfWeek)
    {
        // Adding 7 before the modulo keeps the difference non-negative; e.g. a Tuesday with
        // startOfWeek Monday gives (7 + 1) % 7 = 1 day back.
        var diff = (7 + (date.DayOfWeek - startOfWeek)) % 7;
        return date.AddDays(-1 * diff).Date;
    }

    public static DateTime EndOfWeek(this DateTime date, DayOfWeek startOfWeek)
    {
        var beginOfWeek = BeginOfWeek(date, startOfWeek);
        // Date part at midnight of the sixth day after the start, not the end of that day.
        return beginOfWeek.AddDays(6d);
    }

    public static bool Between(this DateTime source, DateTime periodStart, DateTime periodEnd)
    {
        // Both ends inclusive and time of day counts, unlike DateInPeriod.
        return source >= periodStart && source <= periodEnd;
    }

    public static bool IsWeekend(this DateTime date)
    {
        return date.DayOfWeek switch
        {
            DayOfWeek.Saturday or DayOfWeek.Sunday => true,
            _ => false,
        };
    }

    /// <summary>
    /// Sunday-start week: Sunday gives +6 days, Saturday gives 0.
    /// </summary>
    public static DateTime EndOfWeek(this DateTime date)
    {
        // this assumes the last day is Saturday
        var dateDifference = 6 - (int) date.DayOfWeek;

        return date.AddDays(dateDifference).Date;
    }

    public static DateTime EndOfMonth(this DateTime date)
    {
        // AddMonths clamps the day, so Jan 31 becomes Feb 28 or 29 before the day is reset to 1.
        var dateNextMonth = date.AddMonths(1);
        var firstDayNextMonth = new DateTime(dateNextMonth.Year, dateNextMonth.Month, 1);
        // Returns midnight of the last day, so times later that day are after it.
        return firstDayNextMonth.AddDays(-1);
    }

    public static DateTime EndOfYear(this DateTime date)
    {
        return new DateTime(date.Year, 12, 31);
    }

    public static DateTime EndOfDate(this DateTime date)
    {
        // Stops at 999 ms; ticks after that in the same day are still later than this value.
        return new DateTime(date.Year, date.Month, date.Day, 23, 59, 59, 999);
    }

    public static DateTime BeginOfMonth(this DateTime date)
    {
        var month = date.Month;
        return new DateTime(date.Year, month, 1);
    }

    public static DateTime BeginOfNextMonth(this DateTime date)
    {
        return date.BeginOfMonth().AddMonths(1);
    }

    /// <summary>
    ///     A DateTime is Null if it is Null or Min Value.
    /// </summary>
    public static bool IsNull(this DateTime? dateTime)
    {
        // MinValue is treated as null to match databases that store a missing date as MinValue.
        return !dateTime.HasValue || dateTime == DateTime.MinValue;
    }

    /// <summary>
    ///     A DateTime is Null if it is Null or Min Value.
    /// </summary>
    public static bool IsNull(this DateTime dateTime)
    {
        return dateTime == DateTime.MinValue;
    }

    public static bool IsEndOfWeek(this DateTime workDate)
    {
        workDate = workDate.Date;

        // EndOfWeek here ends on Saturday.
        var endOfWeek = workDate.EndOfWeek();
        return workDate == endOfWeek;
    }

    public static bool IsEndOfMonth(this DateTime workDate)
    {
        workDate = workDate.Date;

        var lastDayThisMonth = workDate.EndOfMonth();
        return workDate == lastDayThisMonth;
    }

    public static bool IsWeekDay(this DateTime workDate)
    {
        var dayOfWeek = workDate.DayOfWeek;
        // Monday to Friday inclusive; relies on DayOfWeek numbering Sunday 0 to Saturday 6.
        return (dayOfWeek > DayOfWeek.Sunday) && (dayOfWeek < DayOfWeek.Saturday);
    }

    public static DateTime RoundToNearestMinutes(this DateTime date, int roundingMinutes)
    {
        // The date's milliseconds are dropped before rounding, so 10:07:29.999 counts as 10:07:29.
        var timeSpan = new TimeSpan(date.Hour, date.Minute, date.Second);

        // Adding 0.5 then truncating rounds half up; e.g. 10:07:30 with 15 minutes is 607.5 / 15 +
        // 0.5 = 41.0, giving 615 minutes, 10:15. roundingMinutes of 0 gives infinity and an
        // unusable cast.
        var roundedMinutes = (int) (Math.Truncate(timeSpan.TotalMinutes / roundingMinutes + 0.5) * roundingMinutes);

        var returnDate = new DateTime(date.Year, date.Month, date.Day);
        // A time near midnight can round into the next day.
        returnDate = returnDate.AddMinutes(roundedMinutes);

        return returnDate;
    }

    /// <summary>
    ///     For Each date change assign unique week number. 
    ///     Different week numbers are assigned in the dates decided as First working day of a week, as shown in the above example.
    ///  Ex.firstDayOfWeek=DayOfWeek.Sunday, Sunday and Monday in 2011 week 1, Tuesday to Saturday as week 2;
    /// </summary>
    public static int GetWeekNumber(this DateTime date, DayOfWeek firstDayOfWeek)
    {
        // Uses the current culture's calendar, so results can change with the thread culture.
        // FirstFourDayWeek lets days in early January count as week 52 or 53 of the previous year.
        return CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, firstDayOfWeek);
    }

    public static int GetFourWeeklyNumber(this DateTime date)
    {
        return date.GetFourWeeklyNumber(DayOfWeek.Monday);
    }

    public static int GetFourWeeklyNumber(this DateTime date, DayOfWeek firstDayOfWeek)
    {
        var weekNumber = date.GetWeekNumber(firstDayOfWeek);
        // Ceiling division: weeks 1-4 are period 1, week 5 starts period 2, and week 53 gives
        // period 14.
        var fourWeeklyNumber = weekNumber / 4;

        if (fourWeeklyNumber * 4 < weekNumber)
        {
            fourWeeklyNumber += 1;
        }

        return fourWeeklyNumber;
    }

    public static DateTime GetFirstDayOfFourWeeklyPeriod(this DateTime date)
    {
        // Starts from the Monday that begins the week, matching the Monday weeks of
        // GetFourWeeklyNumber.
        var workDate = date.BeginOfWeek(DayOfWeek.Monday);
        var fourWeeklyNumber = workDate.GetFourWeeklyNumber();

        var testDate = workDate.AddDays(-7);
        var testNumber = testDate.GetFourWeeklyNumber();

        // Steps back a week at a time while the period number stays the same; crossing a year
        // boundary can end the walk early or late when week numbers restart.
        while (testNumber == fourWeeklyNumber)
        {
            workDate = testDate;

            testDate = workDate.AddDays(-7);
            testNumber = testDate.GetFourWeeklyNumber();
        }

        return workDate;
    }

    public static DateTime GetFirstMondayOfYear(this DateTime date)
    {
        var firstOfThisYear = new DateTime(date.Year, 1, 1);
        // At most six steps, since one of the first seven days is a Monday.
        while (firstOfThisYear.DayOfWeek != DayOfWeek.Monday)
        {
            firstOfThisYear = firstOfThisYear.AddDays(1);
        }

        return firstOfThisYear;
    }

    public static int GetBiWeeklyNumber(this DateTime date)
    {
        return date.GetBiWeeklyNumber(DayOfWeek.Monday);
    }

    public static int GetBiWeeklyNumber(this DateTime date, DayOfWeek firstDayOfWeek)
    {
        var weekNumber = date.GetWeekNumber(firstDayOfWeek);
        // Ceiling division: weeks 1-2 are period 1, week 3 starts period 2.
        var biWeeklyNumber = weekNumber / 2;
        if (biWeeklyNumber * 2 < weekNumber)
        {
            biWeeklyNumber += 1;
        }

        return biWeeklyNumber;
    }

    public static int GetQuarterlyNumber(DateTime date)
    {
        // Months run from 1 to 12, so the first test always holds for months 1-3 and the initial
        // value is overwritten.
        var number = 1;
        var month = date.Month;

        if (month is > 0 and < 4)
        {
            number = 1;
        }
        else if (month < 7)
        {
            number = 2;
        }
        else if (month < 10)
        {
            number = 3;
        }
        else
        {
            number = 4;
        }

        return number;
    }

    /// <summary>
    /// adds the end of quarter
    /// </summary>
    /// <param name="date"></param>
    /// <returns> a month as 3, 6, 9 or 12 and the year</returns>
    public static DateTime EndOfQuarter(this DateTime date)
    {
        var year = date.Year;
        var month = date.Month;
        if (month > 0 && month < 4)
        {
            month = 3;
        }
        else if (month < 7)
        {
            month = 6;
        }
        else if (month < 10)
        {
            month = 9;
        }
        else
        {
            month = 12;
        }

        // Goes through EndOfMonth, so the day is 31 or 30 at midnight.
        return new DateTime(year, month, 1).EndOfMonth();
    }

    public static DateTime Trim(this DateTime date, long roundTicks)
    {
        // Cuts down to a multiple of roundTicks counted from year 1, not from midnight; the Kind
        // is lost. roundTicks of zero throws.
        return new DateTime(date.Ticks - (date.Ticks % roundTicks));
    }

    /// <summary>
    ///     Converts a nullable DateTime to a string formatted for use in regional integrations
    /// </summary>
    /// <returns>ISO string value</returns>
    public static string ToISODateString(this DateTime? date)
    {
        if (date == null)
        {
            // A null date gives MinValue's formatting, "00010101", rather than an empty string.
            return DateTime.MinValue.ToISODateString();
        }

        return date.Value.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
    }

    /// <summary>
    ///     Converts the DateTime to a string formatted for use in regional integrations
    /// </summary>
    /// <returns>ISO string value</returns>
    public static string ToISODateString(this DateTime date)
    {
        return date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
    }

    /// <summary>
    ///     Converts the DateTime to a string formatted for use in regional integrations
    /// </summary>
    /// <returns>ISO string value</returns>
    public static string ToShortISOTimeString(this DateTime date)
    {
        return date.ToString("HHmm");
    }

    /// <summary>
    ///     Converts the DateTime to a string formatted for use in regional integrations
    /// </summary>
    /// <returns>ISO string value</returns>
    public static string ToISODateTimeString(this DateTime date)
    {
        // The trailing Z is written literally and the time is not converted to UTC.
        return date.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
    }

    /// <summary>
    ///     Converts the DateTime to a string formatted for use in regional integrations
    /// </summary>
    /// <returns>ISO string value</returns>
    public static string ToShortISODateTimeString(this DateTime date)
    {
        return date.ToString("yyyyMMddTHH:mm", CultureInfo.InvariantCulture);
    }

    /// <summary>
    ///     Converts the DateTime to a string formatted for use in regional integrations
    /// </summary>
    /// <returns>ISO string value</returns>
    public static string ToISODateTimeString(this DateTime? date)
    {
        if (date == null)
        {
            // A null value is written as DateTime.MinValue, in the same layout as a value.
            return DateTime.MinValue.ToISODateTimeString();
        }

        return date.Value.ToISODateTimeString();
    }

    /// <summary>
    ///     Converts the DateTime to a string formatted for use in regional integrations
    /// </summary>
    /// <returns>ISO string value</returns>
    public static string ToISO8601DateTimeString(this DateTime date)
    {
        // The offset is written literally; the value is not shifted to UTC.
        return date.ToString("yyyy-MM-ddTHH:mm:ss+00:00", CultureInfo.InvariantCulture);
    }

    /// <summary>
    ///     Converts the DateTime to a string formatted for use in file naming
    /// </summary>
    /// <returns>ISO string value</returns>
    public static string ToFileNameDateTimeString(this DateTime date)
    {
        return date.ToString("yyyyMMdd_HHmmss");
    }

    /// <summary>
    /// Converts the nullable DateTime to the ISO 8601 DateTime string format "s"
    /// </summary>
    /// <param name="dateTime">The nullable DateTime value</param>
    /// <returns>Returns a null when passed a null</returns>
    public static string? ToSimpleIsoString(this DateTime? dateTime)
    {
        if (dateTime == null)
        {
            return null;
        }

        return dateTime.Value.ToSimpleIsoString();
    }

    /// <summary>
    /// Converts the DateTime to the ISO 8601 DateTime string format "s"
    /// </summary>
    /// <param name="dateTime">The DateTime value</param>
    /// <returns></returns>
    public static string ToSimpleIsoString(this DateTime dateTime)
    {
        // "s" is culture-invariant and writes no offset or Kind.
        return dateTime.ToString("s");
    }

    /// <summary>
    ///     gets teh three character day name
    /// </summary>
    /// <param name="date">The date</param>
    /// <returns>A three character week day name</returns>
    public static string ToDayOfWeekShortString(this DateTime date)
    {
        // The day name comes from the current culture.
        return date.ToString("ddd");
    }

    public static string ToPeriodString(DateTime date)
    {
        // Uses the same date for both halves, so the result is a one-day period.
        return $"{date.ToISODateString()}_{date.ToISODateString()}";
    }
    public static DateTime SetTime(this DateTime date, int hours, int minutes)
    {
        // Seconds, milliseconds and Kind are dropped.
        return new DateTime(date.Year, date.Month, date.Day, hours, minutes, 0);
    }
    public static DateTime ZeroTime(this DateTime date)
    {
        return date.SetTime(0, 0);
    }

    public static DateTime RoundToMinutes(this DateTime dateTime, int minutes)
    {
        // Half the unit is added before truncating, so ties round up; odd minute counts halve with
        // integer division, e.g. 15 adds 7.
        var ts = dateTime.Subtract(DateTime.MinValue).Add(new TimeSpan(0, minutes / 2, 0));

        // The cast to int overflows for dates beyond about 4,000 years of minutes, and sub-minute
        // parts are dropped.
        ts = new TimeSpan(0, ((int)ts.TotalMinutes / minutes) * minutes, 0);

        // The result is Unspecified, whatever the input kind.
        return DateTime.MinValue.Add(ts);
    }

    /// <summary>
    /// Supply a -negative or +positive integer to increase or decrease the number of months used to calculate the end of the month from the date supplied
    /// </summary>
    /// <param name="workDate"></param>
    /// <param name="periodSize"></param>
    /// <returns></returns>
    public static DateTime EndOfMonthExt(this DateTime workDate, int periodSize)
    {
        // Example with periodSize 1 from 2024-03-15: 2024-04-15, then 2024-04-01, then 2024-03-31.
        // Zero gives the last day of the previous month.
        var workDate2 = workDate.AddMonths(periodSize);
        workDate2 = workDate2.BeginOfMonth();

        workDate2 = workDate2.AddDays(-1);
        return workDate2;
    }
    

    /// <summary>
    /// Supply a -negative or +positive integer to increase or decrease the number of work weeks used to calculate the end of the week from the date supplied;
    /// the input date must be a date at the Beginning Of the Week
    /// </summary>
    /// <param name="workDate"></param>
    /// <param name="periodSize"></param>
    /// <returns></returns> 
    public static DateTime EndOfWeekExt(this DateTime workDate, int periodSize)
    {
        // Example with periodSize 1 from Sunday 2024-03-03: 2024-03-10, which is already a week
        // start, minus a day gives Saturday 2024-03-09.
        var workDate2 = workDate.AddDays(periodSize * 7);
        workDate2 = workDate2.BeginOfWeek();

        workDate2 = workDate2.AddDays(-1);
        return workDate2;
    }
    
    /// <summary>
    /// Gets the floating round point difference between times
    /// </summary>
    /// <param name="endTime"></param>
    /// <param name="startTime"></param>
    /// <returns></returns>
    public static decimal GetHoursDifference(DateTime endTime, DateTime startTime)
    {
        // Rounded to 2 places in double before the decimal cast; e.g. 1 h 20 min gives 1.33.
        return (decimal)Math.Round(endTime.Subtract(startTime).TotalHours, 2);
    }

    /// <summary>
    /// Gets the minutes between the supplied times
    /// </summary>
    /// <param name="endTime"></param>
    /// <param name="startTime"></param>
    /// <returns></returns>
    public static double GetMinutesDifference(this DateTime endTime, DateTime startTime)
    {
        // Absolute value, so the order of the arguments does not matter.
        return Math.Abs(Math.Round(endTime.Subtract(startTime).TotalMinutes));
    }

    /// <summary>
    /// Gets the minutes between the supplied DateTimeOffset
    /// </summary>
    /// <param name="endTime"></param>
    /// <param name="startTime"></param>
    /// <returns></returns>
    public static double GetMinutesDifference(this DateTimeOffset endTime, DateTimeOffset startTime)
    {
        // DateTimeOffset subtraction accounts for each value's offset.
        return Math.Abs(Math.Round(endTime.Subtract(startTime).TotalMinutes));
    }
    
    /// <summary>
    /// Gets the floating round point difference between times.
    /// If negative, will adjusts by 24 hours
    /// </summary>
    /// <param name="endTime"></param>
    /// <param name="startTime"></param>
    /// <returns></returns>
    public static decimal Get24HoursDifference(this DateTime endTime, DateTime startTime)
    {
        var spanTime = GetHoursDifference(endTime, startTime);

        // Treats a negative span as a time past midnight; e.g. 01:00 minus 23:00 on the same date
        // is -22, which becomes 2.
        if (spanTime.CompareTo(decimal.Zero) < 0)
        {
            spanTime = decimal.Add(new decimal(24), spanTime);
        }

        return spanTime;
    }

    public static DateTime FromUnixTimeSeconds(this long timestamp) =>
        DateTimeOffset.FromUnixTimeSeconds(timestamp).DateTime;

    public static DateTime FromUnixTimeSecondstoUtc(this long timestamp) =>
        DateTimeOffset.FromUnixTimeSeconds(timestamp).UtcDateTime;

    /// <summary>
    /// Converts a nullable DateTime to UTC. If the time zone cannot be found or the
    /// conversion fails, the DateTime will be returned unchanged.
    /// </summary>
    public static DateTime? ToUtc(this DateTime? dateTime, string timezoneKey)
    {
        if (dateTime == null)
        {
            return null;
        }
        else
        {
            // The value is known to be present here, so GetValueOrDefault returns it.
            return dateTime.GetValueOrDefault().ToUtc(timezoneKey);
        }
    }
    
    /// <summary>
    /// Converts a DateTime to UTC. If the time zone cannot be found or the
    /// conversion fails, the DateTime will be returned unchanged.
    /// </summary>
    public static DateTime ToUtc(this DateTime dateTime, string timezoneKey)
    {
        try
        {
            // Throws TimeZoneNotFoundException or InvalidTimeZoneException for unknown ids;
            // ConvertTimeToUtc throws on invalid local times or a Kind that does not match the
            // zone. Each failure returns the input unchanged, so callers cannot tell that no
            // conversion took place.
            var timezone = TimeZoneInfo.FindSystemTimeZoneById(timezoneKey);
            return TimeZoneInfo.ConvertTimeToUtc(dateTime, timezone);
        }
        catch (Exception)
        {
            return dateTime;
        }
    }
}
