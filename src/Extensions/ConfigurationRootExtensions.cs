/*
 * Reads typed values from a configuration root by key, turning a missing or empty value into an
 * empty string, 0 or false.
 */
using Microsoft.Extensions.Configuration;

namespace Prireto.Common.Core.Extensions;

public static class ConfigurationRootExtensions
{
    public static string GetString(this IConfigurationRoot configuration, string key)
    {
        return configuration[key] ?? string.Empty;
    }

    public static int GetInteger(this IConfigurationRoot configuration, string key)
    {
        var value = configuration.GetString(key);
        // Only a non-empty string reaches ToInteger, so an absent key gives 0.
        return string.IsNullOrEmpty(value) ? 0 : value.ToInteger();
    }

    public static bool GetBoolean(this IConfigurationRoot configuration, string key)
    {
        var value = configuration.GetString(key);
        return !string.IsNullOrEmpty(value) && value.ToBoolean();
    }
}
