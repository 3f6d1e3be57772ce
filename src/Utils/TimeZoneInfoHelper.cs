/*
 * Looks up TimeZoneInfo objects by the local setting, by id, by standard name or by display name,
 * returning null instead of throwing when nothing is found. The local and id lookups ask the
 * system on each call and log failures through Serilog. The name lookups scan a list captured
 * once, when the class is first used.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prireto.Common.Core.Utils
{
    public static class TimeZoneInfoHelper
    {
        private static readonly IList<TimeZoneInfo> TimeZones = TimeZoneInfo.GetSystemTimeZones();

        public static TimeZoneInfo GetCurrentTimeZone()
        {
            TimeZoneInfo timeZone = null;
            try
            {
                timeZone = TimeZoneInfo.Local;
            }
            catch (Exception ex)
            {
                Log.Logger.Error(ex, "TimeZoneInfoHelper.GetCurrentTimeZone -> [{errorMessage}]", ex.Message);
                timeZone = null;
            }

            return timeZone;
        }

        /// <summary>
        /// FindSystemTimeZoneById throws for a null, unknown or unreadable id; each of these cases
        /// is logged with the id and becomes null.
        /// </summary>
        public static TimeZoneInfo GetInfoById(string timeZoneId)
        {
            TimeZoneInfo timeZone = null;
            try
            {
                timeZone = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
            }
            catch (Exception ex)
            {
                Log.Logger.Error(ex, "TimeZoneInfoHelper.GetInfoById timeZoneId = [{timeZoneId}] -> [{errorMessage}]", timeZoneId, ex.Message);
                timeZone = null;
            }

            return timeZone;
        }

        /// <summary>
        /// Returns the first case-insensitive match in the cached list, or null. If several zones
        /// share a name, the one earlier in the list wins; the same holds for display names below.
        /// </summary>
        public static TimeZoneInfo GetInfoByStandardName(string standardName)
        {
            var timeZone = TimeZones.FirstOrDefault(x => string.Compare(x.StandardName, standardName, StringComparison.InvariantCultureIgnoreCase) == 0);
            return timeZone;
        }

        public static TimeZoneInfo GetInfoByDisplayName(string displayName)
        {
            var timeZone = TimeZones.FirstOrDefault(x => string.Compare(x.DisplayName, displayName, StringComparison.InvariantCultureIgnoreCase) == 0);
            return timeZone;
        }

    }
}
