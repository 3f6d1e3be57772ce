using System;
using System.Collections.Generic;
using System.Linq;

namespace Prireto.Common.Core.Extensions;

public static class LinqListExtensions
{
    /// <summary>
    /// Keeps the first element per key. Each enumeration starts with a new set.
    /// </summary>
    public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source,
        Func<TSource, TKey> keySelector)
    {
        HashSet<TKey> seenKeys = new HashSet<TKey>();
        foreach (var element in source.Where(element => seenKeys.Add(keySelector(element))))
            yield return element;
    }
}
