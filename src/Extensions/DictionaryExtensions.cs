using System.Collections.Generic;
using System.Linq;

namespace Prireto.Common.Core.Extensions;

/// <summary>
/// Generic dictionary extensions
/// </summary>
public static class DictionaryExtensions
{
    /// <summary>
    /// Extension to add a dictionary to a dictionary (not built in 100%)
    /// </summary>
    /// <param name="thisList">this dictionary</param>
    /// <param name="additions">the additions to add</param>
    public static void Add(this IDictionary<string, string> thisList, IDictionary<string, string> additions)
    {
        // Duplicate keys make Add throw ArgumentException partway, leaving the earlier additions
        // in place.
        foreach (var key in additions.Keys.ToList())
        {
            thisList.Add(new KeyValuePair<string, string>(key, additions[key]));
        }
    }

    /// <summary>
    /// Gets a string from a dictionary, returning empty if no key
    /// <param name="thisList">this dictionary</param>
    /// <param name="key">The key to use</param>
    /// <returns>The result</returns>
    /// </summary>
    public static string GetString(this IDictionary<string, string> thisList, string key)
    {
        // A key mapped to null returns null, not string.Empty.
        return thisList.TryGetValue(key, out var result) ? result : string.Empty;
    }

    /// <summary>
    /// Gets a boolean from a dictionary, returning false if no key or result is not a valid boolean
    /// <param name="thisList">this dictionary</param>
    /// <param name="key">The key to use</param>
    /// <returns>The result</returns>
    /// </summary>
    public static bool GetBoolean(this IDictionary<string, string> thisList, string key)
    {
        var result = thisList.GetString(key);

        if (string.IsNullOrEmpty(result))
        {
            return false;
        }

        return result.ToBoolean(false);
    }

    /// <summary>
    /// Gets an integer from a dictionary, returning 0 if no key or result is no a valid int
    /// <param name="thisList">this dictionary</param>
    /// <param name="key">The key to use</param>
    /// <returns>The result</returns>
    /// </summary>
    public static int GetInteger(this IDictionary<string, string> thisList, string key)
    {
        var result = thisList.GetString(key);

        if (string.IsNullOrEmpty(result))
        {
            return 0;
        }

        return result.ToInteger(0);
    }

    /// <summary>
    /// Converts the string value of the dictionary to a boolean
    /// <param name="thisList">this dictionary</param>
    /// <returns></returns>
    public static IDictionary<string, bool> ToBoolean(this IDictionary<string, string> thisList)
    {
        // Duplicate keys cannot arise because the source is already a dictionary; every value goes
        // through the same ToBoolean as GetBoolean.
        return thisList.ToDictionary(x => x.Key, x => x.Value.ToBoolean(false));
    }
}
