namespace Prireto.Common.Core.Extensions;

public static class CollectionExtensions
{
    /// <summary>
    /// Splits the elements of a sequence into chunks of size at most <paramref name="size"/>.
    /// </summary>
    /// <typeparam name="T">The type of the elements of source.</typeparam>
    /// <param name="thisList">The collection of type T to split into chunks.</param>
    /// <param name="size">The number of elements at which to split the collection.</param>
    /// <returns>IEnumerable</returns>
    public static IEnumerable<ICollection<T>> Split<T>(this ICollection<T> thisList, int size)
    {
        // Example: 5 items with size 2 give chunks of 2, 2 and 1. A size of 0 or less never
        // advances, so the loop does not end.
        for (var i = 0; i < thisList.Count(); i += size)
            yield return thisList.Skip(i).Take(size).ToList();
    }

    public static ICollection<T> TruncateToLength<T>(this ICollection<T> thisList, int length)
    {
        if (thisList == null) throw new ArgumentNullException(nameof(thisList));
        if (length < 0) throw new ArgumentException("Length cannot be negative.", nameof(length));

        // A length beyond Count just returns a copy of all elements.
        return thisList.Take(length).ToList();
    }
}
