/*
 * Represents a span from Start to End, built from one date, two dates, one underscore-separated
 * ISO string or two ISO strings. When string input fails its check or parse, both ends stay at
 * DateTime.MinValue. Static helpers map clock times onto one fixed day and test two ranges for
 * overlap, and the duration members subtract Start from End.
 */
using Prireto.Common.Core.Extensions;
using System;
using System.Collections.Generic;

namespace Prireto.Common.Core;

public class Period
{
    public DateTime Start { get; set; } = DateTime.MinValue;
    public DateTime End { get; set; } = DateTime.MinValue;

    public Period(DateTime oneDayPeriod)
    {
        Start = oneDayPeriod;
        End = oneDayPeriod;
    }

    public Period(DateTime startDate, DateTime endDate)
    {
        Start = startDate;
        End = endDate;
    }

    public Period(string periodString)
    {
        // The out values are used only on success, so partial results from a failed parse are
        // discarded.
        if (PeriodStringToDateTime(periodString, out DateTime startDate, out DateTime endDate))
        {
            Start = startDate;
            End = endDate;
        }
    }

    public Period(string isoStartDate, string isoEndDate)
    {
        // If either string fails the ISO check, neither end is set.
        if (isoStartDate.IsIsoDateOrDateTimeFormat() && isoEndDate.IsIsoDateOrDateTimeFormat())
        {
            Start = isoStartDate.ConvertIsoToDateTime();
            End = isoEndDate.ConvertIsoToDateTime();
        }
    }

    internal static bool PeriodStringToDateTime(string periodString, out DateTime startDate, out DateTime endDate)
    {
        const string DELIMITER = "_";
        var success = true;
        startDate = DateTime.MinValue;
        endDate = DateTime.MaxValue;
        if (string.IsNullOrEmpty(periodString))
        {
            success = false;
        }
        else
        {
            try
            {
                // Only the first two pieces are used, so extra pieces are ignored; a missing piece
                // or a failed conversion lands in the catch and yields false.
                IList<string> dates = periodString.SplitByDelimiter(DELIMITER);
                var startStringIso = dates[0];
                var endStringIso = dates[1];

                startDate = startStringIso.ConvertIsoToDateTime();
                endDate = endStringIso.ConvertIsoToDateTime();
            }
            catch (Exception)
            {
                success = false;
            }
        }
        return success;
    }

    public static Period BuildCorrectedTimePeriod(DateTime startTime, DateTime endTime)
    {
        // Only hour, minute and second are kept, so date parts and milliseconds of the inputs are
        // dropped.
        DateTime startTimeCorrected = new DateTime(1899, 1, 1, startTime.Hour, startTime.Minute, startTime.Second);
        DateTime endTimeCorrected = new DateTime(1899, 1, 1, endTime.Hour, endTime.Minute, endTime.Second);
        // An earlier end means the span crosses midnight: 22:00 to 06:00 becomes 22:00 to 06:00
        // the next day, eight hours; equal times stay zero-length.
        if (endTimeCorrected < startTimeCorrected)
        {
            // Either we accept a period larger than 23 hours, or we correct the map time
            endTimeCorrected = endTimeCorrected.AddDays(1);
        }
        return new Period(startTimeCorrected, endTimeCorrected);
    }

    public override string ToString()
    {
        return Start.ToString("yyyyMMddTHH:mm") + "-" + End.ToString("yyyyMMddTHH:mm");
    }

    public double TotalMinutes
    {
        get { return this.GetTotalMinutes(); }
    }

    public double TotalHours
    {
        get { return this.GetTotalHours(); }
    }

    private double GetTotalMinutes()
    {
        // The result is negative when End precedes Start, and zero for a Period built from a
        // single DateTime.
        TimeSpan difference = this.End.Subtract(this.Start);
        return difference.TotalMinutes;
    }

    private double GetTotalHours()
    {
        TimeSpan difference = this.End.Subtract(this.Start);
        return difference.TotalHours;
    }

    /// <summary>
    /// Determine if two periods overlap
    /// </summary>
    public static bool PeriodsOverlap(DateTime beginPeriod1, DateTime endPeriod1, DateTime beginPeriod2, DateTime endPeriod2)
    {
        // Only flips to false when an end is strictly before the other begin, so 08:00-10:00 and
        // 10:00-12:00 overlap.
        bool overlap = true;
        var defaultTime = new DateTime(1, 1, 1);
        // An end on the first day of year one counts as open-ended; begin values are never checked
        // this way.
        if (endPeriod1 > DateTime.MinValue && endPeriod1.Date != defaultTime)
        {
            if (endPeriod1 < beginPeriod2)
            {
                overlap = false;
            }
        }
        if (endPeriod2 > DateTime.MinValue && endPeriod2.Date != defaultTime)
        {
            if (endPeriod2 < beginPeriod1)
            {
                overlap = false;
            }
        }

        return overlap;
    }

    public decimal GetHoursInPeriod()
    {
        TimeSpan difference = this.End.Subtract(this.Start);
        // Rounded to two decimals: 20 minutes gives 0.333... and returns 0.33.
        return Convert.ToDecimal(Math.Round(difference.TotalHours, 2));
    }
}
