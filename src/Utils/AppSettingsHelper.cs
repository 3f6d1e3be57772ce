/*
 * Builds the console application's settings from the "Application" section of the configuration
 * root held by the container that ConfigurationHelper returns. If that section has no child items,
 * it logs the settings file name and directory and throws, so callers never get settings built
 * from an empty section. Otherwise it copies Name and Version into dedicated properties and also
 * copies every child into the Configuration collection.
 */
namespace Prireto.Common.Core.Utils;

using Extensions;
using Exceptions;
using Serilog;

using Configuration;
using Interfaces;
using System;
using System.Linq;

/// <summary>
///     For Console App
/// </summary>
public static class AppSettingsHelper
{
    /// <summary>
    ///     For Console App
    /// </summary>
    public static IApplicationSettings Get()
    {
        var container = ConfigurationHelper.GetContainer();
        var configuration = container.ConfigurationRoot;

        var settings = new AppSettings();

        const string sectionName = "Application";
        var sections = configuration.GetSection(sectionName);

        if (sections == null)
        {
            throw new CoreConfigurationException($"ConsoleAppSettingsHelper. Section [{sectionName}] not found in configuration");
        }

        if (!sections.GetChildren().Any())
        {
            Log.Error("ConsoleAppSettingsHelper. Error-> section [{sectionName}] from [{fileName}] in [{appSettingsDir}] does not contain any items",
                sectionName,
                container.FileName,
                container.AppSettingsDir);

            throw new CoreConfigurationException(
                $"SettingsProviderBase.GetSectionConcrete -> section [{sectionName}] from [{container.FileName}] in [{container.AppSettingsDir}] does not contain any items");
        }

        settings.ApplicationName = sections.GetString("Name");
        settings.ApplicationVersion = sections.GetString("Version");

        foreach (var section in sections.GetChildren())
        {
            // Strips any "Application:" prefix so keys are stored relative to the section, e.g.
            // "Application:Name" becomes "Name".
            var key = section.Key.Replace($"{sectionName}:", string.Empty);
            // Children with no value of their own are stored as an empty string rather than null.
            var value = section.Value ?? string.Empty;

            settings.Configuration.Add(key, value);
        }

        return settings;
    }
}
