/*
 * Formats a TimeSpan as compact unit parts, e.g. 1 day, 0 hours, 5 minutes and 7 seconds give "1d
 * 5m 7s " with a trailing space.
 */
using System;
using System.Text;

namespace Prireto.Common.Core.Extensions
{
  /// <summary>
  /// TimeSpanExtensions
  /// </summary>
  public static class TimeSpanExtensions
  {
    /// <summary>
    /// ToReadableString
    /// </summary>
    /// <param name="timeSpan"></param>
    /// <returns></returns>
    public static string ToReadableString(this TimeSpan timeSpan)
    {
      var sb = new StringBuilder();

      if (timeSpan.Days > 0)
      {
        sb.Append($"{timeSpan.Days}d ");
      }
      if (timeSpan.Hours > 0)
      {
        sb.Append($"{timeSpan.Hours}h ");
      }
      if (timeSpan.Minutes > 0)
      {
        sb.Append($"{timeSpan.Minutes}m ");
      }

      // Seconds always appear, so a zero span gives "0s "; negative days, hours or minutes fail
      // the > 0 tests and are left out.
      sb.Append($"{timeSpan.Seconds}s ");

      return sb.ToString();
    }
  }
}
