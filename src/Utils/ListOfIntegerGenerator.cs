/*
 * Builds integer lists from an inclusive range or from delimited text, with each piece converted
 * by ToInteger using 0 as its fallback.
 */
using Prireto.Common.Core.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Prireto.Common.Core.Utils
{
    public static class ListOfIntegerGenerator
    {
        public static IList<int> Generate(int minNumber, int maxNumber)
        {
            var result = new List<int>();

            // Both bounds are included, so 3 to 5 gives 3, 4, 5, and a minimum above the maximum
            // gives an empty list.
            for (int i = minNumber; i <= maxNumber; i++)
            {
                result.Add(i);
            }

            return result;
        }

        public static IList<int> Generate(string numbers, string delimiter)
        {
            return numbers.SplitAndTrimByDelimiter(delimiter).Select(strNum => strNum.ToInteger(0)).ToList();
        }
    }
}
