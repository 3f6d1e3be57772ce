using System;
using System.Collections.Generic;

namespace Prireto.Common.Core.Extensions
{
    /// <summary>
    /// Appends items one at a time through IList.Add, for lists that offer no AddRange.
    /// </summary>
    public static class TypeListExtensions
    {
        /// <summary>
        /// Add additions to <paramref name="thisList"></paramref> 
        /// (List.AddRange() is not supported on a Read-Only collection, that's why we have to use this)
        /// </summary>
        public static void Add(this IList<Type> thisList, IList<Type> additions)
        {
            // A read-only list throws on the first Add, so the items before it are not rolled
            // back.
            foreach (var toAdd in additions)
            {
                thisList.Add(toAdd);
            }
        }
    }
}
