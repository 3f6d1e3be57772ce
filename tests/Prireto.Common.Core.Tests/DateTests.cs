/*
 * Checks the date helpers: Period parsing, bounds and overlap, and quarter, week and month edges.
 * It covers ISO formatting that does not depend on the current culture, conversion to UTC from
 * IANA zone ids, and period numbering within the year. It also covers minute rounding and TimeSpan
 * formatting and statistics.
 */
using System.Globalization;
using Prireto.Common.Core.Extensions;
using Prireto.Common.Core.Utils;

namespace Prireto.Common.Core.Tests;

public class DateTests
{
    [Fact]
    public void PeriodsBoundsAndIsoStrings()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The text holds the start and end as ISO dates joined by an underscore.
        var period = new Period("2024-01-01_2024-03-31");

        Assert.Equal(new DateTime(2024, 1, 1), period.Start);
        Assert.Equal(new DateTime(2024, 3, 31), period.End);
        // The end date counts through its whole day, so 23:00 on that day is still inside.
        Assert.True(new DateTime(2024, 3, 31, 23, 0, 0).DateInPeriod(period));
        Assert.False(new DateTime(2024, 4, 1).DateInPeriod(period));
        // DateTime.MinValue as the end means no end, so any later date is inside.
        Assert.True(new DateTime(2030, 1, 1).DateInPeriod(new DateTime(2024, 1, 1), DateTime.MinValue));

        var date = new DateTime(2024, 8, 14, 9, 5, 7);
        Assert.Equal(new DateTime(2024, 7, 1), date.BeginOfQuarter());
        Assert.Equal(new DateTime(2024, 9, 30), date.EndOfQuarter());
        // The date is a Wednesday, so the default Sunday start is the 11th, the Monday start is
        // the 12th, and the week ends on Saturday the 17th.
        Assert.Equal(new DateTime(2024, 8, 11), date.BeginOfWeek());
        Assert.Equal(new DateTime(2024, 8, 12), date.BeginOfWeek(DayOfWeek.Monday));
        Assert.Equal(new DateTime(2024, 8, 17), date.EndOfWeek());
        Assert.Equal(new DateTime(2024, 2, 29), new DateTime(2024, 2, 10).EndOfMonth());
        Assert.Equal("20240814", date.ToISODateString());
        // Z is appended although the Kind is Unspecified, and the clock time is left unchanged.
        Assert.Equal("2024-08-14T09:05:07Z", date.ToISODateTimeString());
        Assert.Equal("2024-08-14T09:05:07", date.ToSimpleIsoString());
        Assert.Equal("20240814T09_05", date.GetDateTimeString());
        Assert.Equal("00010101", ((DateTime?)null).ToISODateString());
        Assert.Equal("2024-08-14T09:05:07Z", ((DateTime?)date).ToISODateTimeString());

        CultureInfo.CurrentCulture = new CultureInfo("th-TH");
        // th-TH defaults to the Thai Buddhist calendar, yet the year stays Gregorian.
        Assert.Equal("20240814", date.ToISODateString());
    }

    [Fact]
    public void TimesConvertToUtcFromAnIanaZone()
    {
        var summer = new DateTime(2024, 7, 1, 12, 0, 0);

        // Amsterdam is UTC+2 in summer and UTC+1 in winter, which gives 10:00 and 11:00.
        Assert.Equal(new DateTime(2024, 7, 1, 10, 0, 0), summer.ToUtc("Europe/Amsterdam"));
        Assert.Equal(new DateTime(2024, 1, 1, 11, 0, 0), ((DateTime?)new DateTime(2024, 1, 1, 12, 0, 0)).ToUtc("Europe/Amsterdam"));
        // An unknown zone id returns the input unchanged rather than throwing.
        Assert.Equal(summer, summer.ToUtc("Nowhere/Unknown"));
        Assert.Null(((DateTime?)null).ToUtc("Europe/Amsterdam"));

        var zone = TimeZoneInfoHelper.GetInfoById("Europe/Amsterdam");
        Assert.Equal("Europe/Amsterdam", zone.Id);
        Assert.Null(TimeZoneInfoHelper.GetInfoById("Nowhere/Unknown"));
        // Lookup by standard name ignores case.
        Assert.Equal(zone.StandardName, TimeZoneInfoHelper.GetInfoByStandardName(zone.StandardName.ToUpperInvariant()).StandardName);
        Assert.Null(TimeZoneInfoHelper.GetInfoByDisplayName("no such zone"));
        Assert.NotNull(TimeZoneInfoHelper.GetCurrentTimeZone());
    }

    [Fact]
    public void WeekQuarterAndRoundingRules()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

        // This Sunday belongs to the last week of the previous year, numbered 53.
        Assert.Equal(53, new DateTime(2021, 1, 3).GetWeekNumber(DayOfWeek.Monday));
        Assert.Equal(2, new DateTime(2024, 2, 1).GetFourWeeklyNumber());
        Assert.Equal(new DateTime(2024, 1, 29), new DateTime(2024, 1, 29).GetFirstDayOfFourWeeklyPeriod());
        // The asserts fit 28-day blocks counted from the year's first Monday, the 1st, so block 2
        // starts on 29 January; 14-day blocks likewise put the 15th in block 2.
        Assert.Equal(new DateTime(2024, 1, 29), new DateTime(2024, 2, 11).GetFirstDayOfFourWeeklyPeriod());
        Assert.Equal(2, new DateTime(2024, 1, 15).GetBiWeeklyNumber());
        Assert.Equal(4, DateTimeExtensions.GetQuarterlyNumber(new DateTime(2024, 11, 1)));
        Assert.Equal(new DateTime(2024, 1, 1), new DateTime(2024, 1, 5).GetFirstMondayOfYear());

        var time = new DateTime(2024, 1, 1, 10, 7, 42);
        Assert.Equal(new DateTime(2024, 1, 1, 10, 15, 0), time.GetNextXMinuteMark(15));
        // A time that is already on a mark is returned as is.
        Assert.Equal(new DateTime(2024, 1, 1, 10, 30, 0), new DateTime(2024, 1, 1, 10, 30, 0).GetNextXMinuteMark(15));
        Assert.Equal(new DateTime(2024, 1, 1, 10, 10, 0), time.GetNext10MinuteMark());
        Assert.Equal(new DateTime(2024, 1, 1, 10, 30, 0), time.GetNext30MinuteMark());
        Assert.Equal(new DateTime(2024, 1, 1, 10, 15, 0), new DateTime(2024, 1, 1, 10, 7, 30).RoundToNearestMinutes(15));
        // 10:07:30 lies exactly midway: RoundToNearestMinutes goes up to 10:15, while Round goes
        // down to 10:00.
        Assert.Equal(new DateTime(2024, 1, 1, 10, 0, 0), new DateTime(2024, 1, 1, 10, 7, 30).Round(TimeSpan.FromMinutes(15)));
        Assert.Equal(new DateTime(2024, 1, 1, 10, 7, 42), time.AddMilliseconds(321).StripMilliSeconds());
        Assert.Equal(new DateTime(2024, 1, 1, 13, 45, 0), time.BuildTimeStamp("13:45"));
        // The two times are 22 hours apart on the clock, yet 2 is expected.
        Assert.Equal(2m, new DateTime(2024, 1, 1, 1, 0, 0).Get24HoursDifference(new DateTime(2024, 1, 1, 23, 0, 0)));
        // Null sorts before even DateTime.MinValue, and MinValue itself counts as null.
        Assert.Equal(-1, ((DateTime?)null).Compare(DateTime.MinValue));
        Assert.True(((DateTime?)DateTime.MinValue).IsNull());
        Assert.Equal(DateTimeKind.Utc, time.SetKindUtc().Kind);
    }

    [Fact]
    public void PeriodArithmeticAndOverlap()
    {
        var night = Period.BuildCorrectedTimePeriod(new DateTime(2024, 1, 1, 22, 0, 0), new DateTime(2024, 1, 1, 6, 0, 0));
        // An end earlier than the start is moved to the next day, so 22:00 to 06:00 is 8 hours.
        Assert.Equal(8, night.TotalHours);
        // Twenty minutes is 0.333... hours, which rounds to 0.33 at two decimals.
        Assert.Equal(0.33m, new Period(new DateTime(2024, 1, 1, 8, 0, 0), new DateTime(2024, 1, 1, 8, 20, 0)).GetHoursInPeriod());
        Assert.Equal(DateTime.MinValue, new Period("not a period").Start);
        Assert.Equal(new DateTime(2024, 2, 1), new Period("2024-02-01", "2024-02-03").Start);

        var day = new DateTime(2024, 1, 10);
        // Sharing the fifth day counts as an overlap; ending the day before does not.
        Assert.True(Period.PeriodsOverlap(day, day.AddDays(5), day.AddDays(5), day.AddDays(9)));
        Assert.False(Period.PeriodsOverlap(day, day.AddDays(4), day.AddDays(5), day.AddDays(9)));
        Assert.True(Period.PeriodsOverlap(day, DateTime.MinValue, day.AddDays(50), day.AddDays(60)));
    }

    [Fact]
    public void TimeSpansFormatAndAggregate()
    {
        // Zero parts are left out, and each part is followed by a space.
        Assert.Equal("1d 1h 5s ", new TimeSpan(1, 1, 0, 5).ToReadableString());

        IList<TimeSpan> spans = [TimeSpan.FromMilliseconds(1.5), TimeSpan.FromMilliseconds(2.5)];
        Assert.Equal(2.0, spans.GetAverageInMilliseconds());
        Assert.Equal(2.5, spans.GetMaxInMilliseconds());
        Assert.Equal(1.5, spans.GetMinInMilliseconds());
        Assert.Equal(4.0, spans.GetSumInMilliseconds());
        Assert.Throws<ArgumentException>(() => new List<TimeSpan>().GetAverageInMilliseconds());
    }
}
