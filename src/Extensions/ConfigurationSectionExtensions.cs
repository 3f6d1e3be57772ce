/*
 * Reads typed values and key/value pairs from one configuration section, falling back to an empty
 * string, 0 or a caller-given default when a key is absent or empty.
 */
using Microsoft.Extensions.Configuration;

namespace Prireto.Common.Core.Extensions;

public static class ConfigurationSectionExtensions
{
    public static string GetString(this IConfigurationSection configurationSection, string key)
    {
        return configurationSection[key] ?? string.Empty;
    }

    public static int GetInteger(this IConfigurationSection configurationSection, string key)
    {
        var value = configurationSection.GetString(key);
        // A value that fails IsIntegerString also gives 0, so ToInteger only sees strings that
        // passed that check.
        return string.IsNullOrEmpty(value) || !value.IsIntegerString() ? 0 : value.ToInteger();
    }

    public static bool GetBoolean(this IConfigurationSection configurationSection, string key,
        bool defaultValue = false)
    {
        var value = configurationSection.GetString(key);
        return string.IsNullOrEmpty(value) ? defaultValue : value.ToBoolean(defaultValue);
    }

    public static IDictionary<string, string> GetDictionary(this IConfigurationSection configurationSection)
    {
        IDictionary<string, string> retVal = new Dictionary<string, string>();
        var childs = configurationSection.GetChildren();
        foreach (var keyValuePair in childs)
        {
            var typeConfigValues = keyValuePair.GetChildren().Select(x => x.Value).ToList();
            // Each child's own sub-values supply the pair: the first becomes the key and the last
            // the value, so a child with one sub-value maps to itself. A child with no sub-values
            // makes First throw, and a repeated key makes Add throw.
            var parameterValue = new KeyValuePair<string, string>(typeConfigValues.First(), typeConfigValues.Last());
            retVal.Add(parameterValue);
        }

        return retVal;
    }
}
