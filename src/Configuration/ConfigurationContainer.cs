/*
 * Carries a built configuration together with the file name and directory it was loaded from, so
 * callers can report where a setting was looked up.
 */
using Microsoft.Extensions.Configuration;

namespace Prireto.Common.Core.Configuration
{
    public class ConfigurationContainer
    {
        public ConfigurationContainer(IConfigurationRoot configurationRoot, string fileName, string appSettingsDir)
        {
            ConfigurationRoot = configurationRoot;
            FileName = fileName;
            AppSettingsDir = appSettingsDir;
        }
        public IConfigurationRoot ConfigurationRoot { get; }
        public string FileName { get; }
        public string AppSettingsDir { get; }
    }
}
