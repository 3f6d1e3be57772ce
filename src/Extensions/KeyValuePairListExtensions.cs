/*
 * Looks up values by key in lists of key/value pairs, ignoring case, with typed getters built on
 * the string ones. Each lookup takes the first pair whose key matches and stops there. A missing
 * key gives an empty string, null, false or 0 depending on the getter.
 */
using System.Collections.Generic;
using System.IO;

namespace Prireto.Common.Core.Extensions;

public static class KeyValuePairListExtensions
{
    public static string GetString(this IList<KeyValuePair<string, object>> thisList, string key)
    {
        foreach (var item in thisList)
        {
            if (string.Compare(item.Key, key, System.StringComparison.InvariantCultureIgnoreCase) == 0)
                return item.Value.ToString().OrEmpty();
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns null if the key is missing or if the first matching value is not a MemoryStream;
    /// later pairs with the same key are not checked.
    /// </summary>
    public static MemoryStream? GetMemoryStream(this IList<KeyValuePair<string, object>> thisList, string key)
    {
        foreach (var item in thisList)
        {
            if (string.Compare(item.Key, key, System.StringComparison.InvariantCultureIgnoreCase) == 0)
                return item.Value as MemoryStream;
        }

        return null;
    }

    public static string GetString(this IList<KeyValuePair<string, string>> thisList, string key)
    {
        foreach (var item in thisList)
        {
            if (string.Compare(item.Key, key, System.StringComparison.InvariantCultureIgnoreCase) == 0)
                return item.Value.ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// An empty or missing value gives false before ToBoolean is called.
    /// </summary>
    public static bool GetBoolean(this IList<KeyValuePair<string, object>> thisList, string key)
    {
        var value = thisList.GetString(key);

        return !string.IsNullOrEmpty(value) && value.ToBoolean();
    }
    
    public static bool GetBoolean(this IList<KeyValuePair<string, string>> thisList, string key)
    {
        var value = thisList.GetString(key);

        return !string.IsNullOrEmpty(value) && value.ToBoolean();
    }

    /// <summary>
    /// An empty or missing value gives 0; otherwise parsing is left to ToInteger.
    /// </summary>
    public static int GetInteger(this IList<KeyValuePair<string, object>> thisList, string key)
    {
        var value = thisList.GetString(key);

        if (!string.IsNullOrEmpty(value))
            return value.ToInteger();
        
        return 0;
    }

    /// <summary>
    /// Same rule as the object-valued overload above.
    /// </summary>
    public static int GetInteger(this IList<KeyValuePair<string, string>> thisList, string key)
    {
        var value = thisList.GetString(key);

        if (!string.IsNullOrEmpty(value))
            return value.ToInteger();

        return 0;
    }
}
