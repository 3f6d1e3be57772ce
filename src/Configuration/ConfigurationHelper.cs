/*
 * Finds the JSON settings file, loads it, and reads string or boolean values with a per-machine
 * override. Each public read reloads the configuration from disk through Get, then resolves the
 * section, then the key. Both lookups first try the name with "." and the upper-cased machine name
 * appended, and fall back to the plain name. A development settings file wins over the plain one.
 * A missing file, an empty section or an empty value each ends in a CoreConfigurationException.
 */
using System;
using System.IO;
using System.Linq;
using Prireto.Common.Core.Exceptions;
using Prireto.Common.Core.Extensions;
using Prireto.Common.Core.Utils;
using Microsoft.Extensions.Configuration;

namespace Prireto.Common.Core.Configuration
{
    public static class ConfigurationHelper
    {

        /// <summary>
        /// Builds a fresh configuration on every call. The file is required, so a missing file
        /// throws, and it is not watched for changes, so only later calls see edits.
        /// </summary>
        public static IConfigurationRoot Get()
        {
            var fileResult = GetConfigurationFileContainer();
            var builder = new ConfigurationBuilder()
                .SetBasePath(fileResult.AppSettingsDir).AddJsonFile(fileResult.FileName, false, false);
            return builder.Build();
        }

        /// <summary>
        /// Loads the same way as Get, but keeps the chosen file name and directory with the result
        /// so that errors can name them.
        /// </summary>
        public static ConfigurationContainer GetContainer()
        {
            var fileResult = GetConfigurationFileContainer();
            var builder = new ConfigurationBuilder()
                .SetBasePath(fileResult.AppSettingsDir).AddJsonFile(fileResult.FileName, false, false);
            var config = builder.Build();
            return new ConfigurationContainer(config, fileResult.FileName, fileResult.AppSettingsDir);
        }

        public static string GetStringValue(string sectionName, string key)
        {
            var configuration = Get();
            var section = GetSectionConcrete(configuration, sectionName);
            return GetStringValueConcrete(section, sectionName, key);
        }

        /// <summary>
        /// A missing or empty key throws in GetStringValueConcrete, so TypeConverter.StringToBool
        /// only ever receives non-empty text.
        /// </summary>
        public static bool GetBooleanValue(string sectionName, string key)
        {
            // Ensure the configuration is gathered from the correct source
            var configuration = Get();
            var section = GetSectionConcrete(configuration, sectionName);
            var value = GetStringValueConcrete(section, sectionName, key);
            return TypeConverter.StringToBool(value, false);   
        }

        /// <summary>
        /// Starts from the working directory. When that directory ends in one of the listed Debug
        /// output folders, the folder text is removed so that the directory above it is searched.
        /// For example, "C:\app\bin\Debug\net8.0\" becomes "C:\app\".
        /// </summary>
        private static ConfigurationFileContainer GetConfigurationFileContainer()
        {
            string configFileName = "appsettings.json";
            string configFileNameDevelopment = "appsettings.development.json";

            var appSettingsDir = Directory.GetCurrentDirectory();
            appSettingsDir = FileHelper.EnsureTrailingDelimiter(appSettingsDir);
            appSettingsDir = CleanCurrentDir(appSettingsDir, @"bin\Debug\net7.0-windows\");
            appSettingsDir = CleanCurrentDir(appSettingsDir, @"bin\Debug\net7.0\");
            appSettingsDir = CleanCurrentDir(appSettingsDir, @"bin\Debug\net8.0-windows\");
            appSettingsDir = CleanCurrentDir(appSettingsDir, @"bin\Debug\net8.0\");
            // The development file is checked first, so when both files exist the plain
            // appsettings.json is not used.
            var fileNameDevelopment = appSettingsDir + configFileNameDevelopment;
            if (File.Exists(fileNameDevelopment))
            {
                return new ConfigurationFileContainer(configFileNameDevelopment, appSettingsDir);
            }

            var fileName = appSettingsDir + configFileName;
            if (File.Exists(fileName))
            {
                return new ConfigurationFileContainer(configFileName, appSettingsDir);
            }

            // Reached only when neither file exists in the resolved directory.
            throw new CoreConfigurationException($"ConfigurationHelper. No ConfigurationFile provided( 'appsettings.json')");
        }

        /// <summary>
        /// Private result of the file search. GetContainer copies its two values into the public
        /// ConfigurationContainer.
        /// </summary>
        private class ConfigurationFileContainer
        {
            public ConfigurationFileContainer(string fileName, string appSettingsDir)
            {
                FileName = fileName;
                AppSettingsDir = appSettingsDir;
            }
            public string FileName { get; }
            public string AppSettingsDir { get; }
        }


        /// <summary>
        /// Removes compareEndString through Replace only when currentDir ends with it, checked
        /// ignoring case. Otherwise the input is returned unchanged.
        /// </summary>
        public static string CleanCurrentDir(string currentDir, string compareEndString)
        {
            if (currentDir.EndsWith(compareEndString, StringComparison.InvariantCultureIgnoreCase))
            {
                currentDir = currentDir.Replace(compareEndString, String.Empty);
                currentDir = FileHelper.EnsureTrailingDelimiter(currentDir);
            }
            return currentDir;
        }


   



        /// <summary>
        /// Returns the section, checks for Machinespecific Section first
        /// </summary>
        private static string GetMachineSpecificSectionKey(string sectionKey)
        {
            // Empty names are rejected before any lookup is built from them.
            if (string.IsNullOrEmpty(sectionKey))
            {
                throw new CoreConfigurationException("SettingsProviderBase.GetMachineSpecificSectionKey -> sectionKey not allowed to be empty ");
            }
            var returnValue = sectionKey;
            var machineName = GetMachineName();
            if (!string.IsNullOrEmpty(machineName))
            {
                // Example: section "Database" on machine "build01" becomes "Database.BUILD01".
                returnValue = returnValue + "." + machineName;
            }
            return returnValue;
        }

        /// <summary>
        /// Returns a key, checks for Machinespecific Key first
        /// </summary>
        private static string GetMachineSpecificKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new CoreConfigurationException("SettingsProviderBase.GetMachineSpecificKey -> key not allowed to be empty ");
            }
            
            var returnValue = key;
            var machineName = GetMachineName();
            if (!string.IsNullOrEmpty(machineName))
            {
                returnValue = returnValue + "." + machineName;
            }
            return returnValue;
        }

        /// <summary>
        /// Any failure reading the machine name yields an empty string, and callers then look up
        /// only the plain names.
        /// </summary>
        private static string GetMachineName()
        {
            try
            {
                return Environment.MachineName.ToUpperInvariant();
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// The machine-specific section is returned only when it has at least one child. Otherwise
        /// the plain section is used, and it too must have children or the call throws.
        /// </summary>
        private static IConfigurationSection GetSectionConcrete(IConfigurationRoot configuration, string sectionName)
        {

            var machineSpecificKey = GetMachineSpecificSectionKey(sectionName);

            if (!string.IsNullOrEmpty(machineSpecificKey))
            {
                var machineSection = configuration.GetSection(machineSpecificKey);
                if (machineSection.GetChildren().Any())
                {
                    return machineSection;
                }
            }

            var section = configuration.GetSection(sectionName);
            if (!section.GetChildren().Any())
            {
                throw new CoreConfigurationException($"ConfigurationHelper.GetSectionConcrete -> section [{sectionName}] does not contain any items");
            }

            return section;
        }
        /// <summary>
        /// Tries the machine-specific key first and returns its value only if it is non-empty.
        /// Otherwise the plain key must give a non-empty value. Every failure inside, including
        /// that not-found throw, is caught and rethrown as a new CoreConfigurationException whose
        /// message carries the original message.
        /// </summary>
        private static string GetStringValueConcrete(IConfigurationSection section, string sectionName, string key)
        {
            string returnValue;
            try
            {
                var machineSpecificKey = GetMachineSpecificKey(key);
                if (!string.IsNullOrEmpty(machineSpecificKey))
                {
                    returnValue = section.GetString(machineSpecificKey);
                    if (!string.IsNullOrEmpty(returnValue))
                    {
                        return returnValue;
                    }
                }

                returnValue = section.GetString(key);

                if (string.IsNullOrEmpty(returnValue))
                {
                    throw new CoreConfigurationException($"ConfigurationHelper.GetStringValueConcrete -> Failed to find Key [{key}] in section [{sectionName}] ");
                }

            }
            catch (Exception ex)
            {
               throw new CoreConfigurationException($"ConfigurationHelper.GetStringValueConcrete -> Failed to find Key [{key}] in section [{sectionName}]. [{ex.Message}]"); 
            }
            return returnValue;
        }
    }
}
