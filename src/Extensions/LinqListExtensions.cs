using System;
using System.Collections.Generic;
using System.Linq;

namespace Prireto.Common.Core.Extensions;

public static class LinqListExtensions
{
    /// <summary>
    /// Keeps the first element per key. The set lives across enumerations, so a second pass yields
    /// nothing.
    /// </summary>
    public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source,
        Func<TSource, TKey> keySelector)
    {
        HashSet<TKey> seenKeys = new HashSet<TKey>();
        return source.Where(element => seenKeys.Add(keySelector(element)));
    }
}
