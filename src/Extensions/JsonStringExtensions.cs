/*
 * Checks whether a string parses as JSON.
 */
using System.Text.Json;

namespace Prireto.Common.Core.Extensions;

public static class JsonStringExtensions
{
    public static bool IsValidJson(this string json)
    {
        // Null or whitespace is false without parsing.
        if (string.IsNullOrWhiteSpace(json))
            return false;

        try
        {
            // The document is disposed at once because only whether parsing succeeds matters.
            using var jsonDoc = JsonDocument.Parse(json);
            return true;
        }
        catch (JsonException)
        {
            return false;
        }
    }

}
