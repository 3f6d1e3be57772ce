/*
 * Filters nullable decimals to a fixed symmetric range. ToNullableDecimalValue returns null for a
 * missing value or one outside the private min/max constants, and otherwise returns the input
 * unchanged. For example, -5.5 passes through, and any value above the maximum becomes null.
 */
namespace Prireto.Common.Core.Extensions
{
  /// <summary>
  /// NullableDecimalExtensions
  /// </summary>
  public static class NullableDecimalExtensions
  {
    private static class WTNumberConstants
    {
      public const decimal MaxDecimalValue = 140737488355327;
      public const decimal MinDecimalValue = -140737488355327;
    }

    /// <summary>
    /// ToNullableDecimalValue
    /// </summary>
    /// <param name="thisValue"></param>
    /// <returns></returns>
    public static decimal? ToNullableDecimalValue(this decimal? thisValue)
    {
      if (!thisValue.HasValue)
      {
        return null;
      }

      if (!decimal.TryParse(thisValue.Value.ToString(), out var _))
      {
        return null;
      }

      if (thisValue.Value < WTNumberConstants.MinDecimalValue)
      {
        return null;
      }

      if (thisValue.Value > WTNumberConstants.MaxDecimalValue)
      {
        return null;
      }

      return thisValue;
    }
  }
}
