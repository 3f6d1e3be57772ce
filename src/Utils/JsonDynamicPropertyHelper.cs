/*
 * Searches a parsed JSON value depth-first for the first scalar property with a given name and
 * returns its value as text, or an empty string when no match is found.
 */
using System.Text.Json;

namespace Prireto.Common.Core.Utils;
public class JsonDynamicPropertyHelper
{
    public static string ExtractNameProperties(JsonElement element, string propertyName)
    {
        return TraverseJson(element, propertyName);
    }

    private static string TraverseJson(JsonElement element, string propertyName)
    {
        if (element.ValueKind == JsonValueKind.Object)
        {
            foreach (var property in element.EnumerateObject())
            {
                // Objects and arrays are searched rather than matched, so a property with the
                // wanted name whose value is an object or array is never returned itself.
                if (property.Value.ValueKind == JsonValueKind.Object || property.Value.ValueKind == JsonValueKind.Array)
                {
                    var result = TraverseJson(property.Value, propertyName);
                    // An empty result counts as no match, so an empty or null match deeper down
                    // lets the search continue with later siblings.
                    if (!string.IsNullOrEmpty(result))
                    {
                        return result;
                    }
                }
                else if (property.Name == propertyName)
                {
                    // Strings come back unquoted and null as empty; other scalars come back as raw
                    // JSON text, e.g. 42 gives "42" and true gives "true".
                    return property.Value.ValueKind != JsonValueKind.String
                        ? (property.Value.ValueKind == JsonValueKind.Null ? string.Empty : property.Value.GetRawText())
                        : property.Value.GetString() ?? string.Empty;
                }
            }
        }
        else if (element.ValueKind == JsonValueKind.Array)
        {
            foreach (var arrayElement in element.EnumerateArray())
            {
                var result = TraverseJson(arrayElement, propertyName);
                if (!string.IsNullOrEmpty(result))
                {
                    return result;
                }
            }
        }

        return string.Empty;
    }

}
