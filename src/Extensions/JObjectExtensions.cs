using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace Prireto.Common.Core.Extensions;

public static class JObjectExtensions
{
    /// <summary>
    /// Returns the first property whose name matches ignoring case. A missing key, null object or
    /// null value all give an empty string.
    /// </summary>
    public static string GetValueByKey(this JObject thisItem, string key)
    {
        if (thisItem == null)
            return string.Empty;

        // Will get the value of the key( even the json string not with correct casing)
        foreach (var line in thisItem)
        {
            if (line.Key != null)
            {
                var thisKey = line.Key;

                if (line.Value != null &&
                    string.Compare(thisKey, key, StringComparison.InvariantCultureIgnoreCase) == 0)
                    return line.Value.ToString();
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Recursively removes all empty (Count == 0) child JObjects from the given JObject.
    /// </summary>
    public static JObject GetObjectWithoutEmptyProperties(this JObject thisItem)
    {
        // Find all properties that are JObjects with zero properties.
        var childObjectsToRemove = thisItem.OfType<JProperty>()
            .Where(p => p.Value is JObject)
            .ToList();

        // The list is taken first so removals do not disturb enumeration. Only object values are
        // handled, so empty arrays stay. Works in place and returns the same instance.
        foreach (var prop in childObjectsToRemove)
        {
            // The child is cleaned before its count is checked, so {"a":{"b":{}}} becomes {}.
            var childObj = (JObject)prop.Value;

            // First, recursively remove empty properties within this child
            GetObjectWithoutEmptyProperties(childObj);

            // Now check if the child object is empty
            if (childObj.Count == 0)
                thisItem.Remove(prop.Name);
        }

        return thisItem;
    }
}
