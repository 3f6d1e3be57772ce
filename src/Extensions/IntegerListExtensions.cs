/*
 * Helpers on int lists and a bit-for-bit uint to int conversion.
 */
using System.Collections.Generic;
using System.Linq;

namespace Prireto.Common.Core.Extensions;

public static class IntegerListExtensions
{
    /// <summary>
    /// Appends in order and keeps duplicates; null additions leave the list unchanged.
    /// </summary>
    public static void Add(this IList<int> thisList, IList<int>? additions)
    {
        if (additions != null)
        {
            foreach (var addition in additions)
            {
                thisList.Add(addition);
            }
        }
    }
    
    /// <summary>
    /// [1, 2, 3] gives "1, 2, 3"; an empty list gives "".
    /// </summary>
    public static string ToCsvString(this IList<int> thisList)
    {
        var stringList = thisList.Select(item => item.ToString()).ToList();
        return string.Join(", ", stringList);
    }

    // https://stackoverflow.com/questions/5288002/how-to-convert-any-int-to-a-signed-int-and-vice-versa/5288491#5288491
    public static int UnsignedIntToSignedInt(this uint unsignedIntValue)
    {
        // unchecked keeps the bits, so values above int.MaxValue wrap: 4294967295 becomes -1.
        return unchecked((int)unsignedIntValue);
    }
}
