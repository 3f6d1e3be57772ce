using System.Collections.Generic;
using System.Linq;

namespace Prireto.Common.Core.Extensions
{
  /// <summary>
  /// LongListExtensions
  /// </summary>
  public static class LongListExtensions
  {
    /// <summary>
    /// ToCsvString
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    public static string ToCsvString(this IList<long> list)
    {
      // Items are separated by comma plus space, e.g. [1,2,3] gives "1, 2, 3".
      return string.Join(", ", list);
    }

  }
}
