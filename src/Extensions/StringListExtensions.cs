using System;
using System.Collections.Generic;
using System.Linq;

namespace Prireto.Common.Core.Extensions
{
  /// <summary>
  /// StringListExtensions
  /// </summary>
  public static class StringListExtensions
  {
    /// <summary>
    /// ToCsvString
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    public static string ToCsvString(this IList<string> list)
    {
      // Null items become empty strings in the joined output.
      return string.Join(", ", list);
    }

    /// <summary>
    /// ToSemiColonString
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    public static string ToSemiColonString(this IList<string> list)
    {
      return string.Join(";", list);
    }

    /// <summary>
    /// Clone
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    public static IList<string> Clone(this IList<string> list)
    {
      // Shallow copy into a new List; the strings themselves are shared.
      return list.ToList();
    }

    /// <summary>
    /// ToCamelCase
    /// </summary>
    /// <param name="strings"></param>
    /// <returns></returns>
    public static IEnumerable<string> ToCamelCase(this IList<string> strings)
    {
      // Deferred: the conversion runs on enumeration and sees later list changes.
      return strings.Select(StringExtensions.ToCamelCase);
    }

    /// <summary>
    /// Add
    /// </summary>
    /// <param name="list"></param>
    /// <param name="additions"></param>
    public static void Add(this List<string> list, IList<string> additions)
    {
      if (additions != null)
      {
        list.AddRange(additions);
      }
    }

    /// <summary>
    /// Add
    /// </summary>
    /// <param name="list"></param>
    /// <param name="additions"></param>
    public static void Add(this IList<string> list, IList<string> additions)
    {
      if (additions != null)
      {
        foreach (var item in additions)
        {
          list.Add(item);
        }
      }
    }

    /// <summary>
    /// FilterEmptyItems
    /// </summary>
    /// <param name="strings"></param>
    public static void FilterEmptyItems(this IList<string> strings)
    {
      // Iterates backwards so RemoveAt does not shift unvisited indices.
      for (var i = strings.Count - 1; i >= 0; i--)
      {
        if (string.IsNullOrEmpty(strings[i]))
        {
          strings.RemoveAt(i);
        }
      }
    }

    /// <summary>
    /// RandomizeList
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static IList<string> RandomizeList(this IList<string> input)
    {
      IList<string> result = new List<string>();

      if (input == null)
      {
        return result;
      }

      if (input.Count > 1)
      {
        Random generator = new Random();

        // Drains a copy, so the caller's list keeps its items.
        input = new List<string>(input);
        while (input.Count > 0)
        {
          int index = generator.Next(input.Count);

          result.Add(input[index]);
          input.RemoveAt(index);
        }
      }
      else
      {
        // For zero or one items the same list instance is returned, not a copy.
        result = input;
      }

      return result;
    }


  }
}
