using System;

namespace Prireto.Common.Core.Extensions
{
  /// <summary>
  /// LongExtensions
  /// </summary>
  public static class LongExtensions
  {
    /// <summary>
    /// BytesToMegabytes
    /// </summary>
    /// <param name="bytes"></param>
    /// <returns></returns>
    public static double BytesToMegabytes(this long bytes)
    {
      // Divides by 1,048,576, so 1,572,864 bytes gives 1.5.
      return bytes / (double)(1024 * 1024);
    }

    /// <summary>
    /// UnsignedLongToSignedLong
    /// </summary>
    /// <param name="unsignedLongValue"></param>
    /// <returns></returns>
    public static long UnsignedLongToSignedLong(this UInt64 unsignedLongValue)
    {
      // Unchecked cast: values above long.MaxValue wrap to negative, e.g. ulong.MaxValue gives -1.
      return (long)unsignedLongValue;
    }

    /// <summary>
    /// ToPercString
    /// </summary>
    /// <param name="perc"></param>
    /// <returns></returns>
    public static string ToPercString(this long perc)
    {
      // Values are clamped to the range 0 to 100 before formatting.
      if (perc < 0)
      {
        perc = 0;
      }

      if (perc > 100)
      {
        perc = 100;
      }

      // Output has a space before the sign, e.g. 42 gives "42 %".
      return $"{perc} %";
    }

    /// <summary>
    /// ToMhzFrequencyString
    /// </summary>
    /// <param name="frequency"></param>
    /// <returns></returns>
    public static string ToMhzFrequencyString(this long frequency)
    {
      return $"{frequency} Mhz";
    }

  }
}
