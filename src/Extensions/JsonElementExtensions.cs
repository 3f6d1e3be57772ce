using System.Text.Json;

namespace Prireto.Common.Core.Extensions;

public static class JsonElementExtensions
{
    /// <summary>
    /// A missing property gives "", a JSON null gives null, and a non-string value throws.
    /// </summary>
    public static string? GetString(this JsonElement source, string propertyName)
    {
        if (!source.TryGetProperty(propertyName, out JsonElement property))
            return string.Empty;

        return property.GetString();
    }

    /// <summary>
    /// A missing property gives "0". A JSON number gives its text, a JSON string its value.
    /// </summary>
    public static string? GetIntegerString(this JsonElement source, string propertyName)
    {
        if (!source.TryGetProperty(propertyName, out JsonElement property))
            return "0";

        return property.ValueKind == JsonValueKind.Number ? property.GetRawText() : property.GetString();
    }
}
