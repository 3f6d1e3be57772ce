/*
 * Base class for settings providers that load their values once, under a lock, from the same JSON
 * file and machine-specific layout as ConfigurationHelper. A derived class overrides
 * GetSettingsRetrieved and RetrieveSettingsConcrete and calls RetrieveSettings. The base then
 * checks the flag and, if needed, runs the load under a write lock. The load uses
 * GetSectionConcrete and the typed value readers, which try "name.MACHINE" before the plain name
 * and log before throwing a CoreConfigurationException. The lock is static, so every derived
 * provider in the process shares it.
 */
using System;
using System.Linq;
using System.Threading;
using Prireto.Common.Core.Exceptions;
using Prireto.Common.Core.Extensions;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace Prireto.Common.Core.Configuration
{
    public class SettingsProviderBase
    {
        private readonly ILogger<SettingsProviderBase> _logger;
        /// <summary>
        /// The lock is static and allows recursion. There is one lock for all provider types, and a
        /// RetrieveSettingsConcrete that calls back into RetrieveSettings on the same thread can
        /// re-enter it.
        /// </summary>
        protected static readonly ReaderWriterLockSlim _locker = new (LockRecursionPolicy.SupportsRecursion);
        protected bool SettingsRetrieved => GetSettingsRetrieved();

        protected SettingsProviderBase(ILoggerFactory loggerFactory)
        {
            _logger = loggerFactory.CreateLogger<SettingsProviderBase>();
        }
        /// <summary>
        /// Double-checked load. Only one thread at a time can hold the upgradeable read lock, so
        /// the flag check and the load run as one step. A caller waiting here then skips the load
        /// when the flag is set. This requires GetSettingsRetrieved to return true once
        /// RetrieveSettingsConcrete has succeeded.
        /// </summary>
        protected void RetrieveSettings()
        {
            _locker.EnterUpgradeableReadLock();
            try
            {
                if (!SettingsRetrieved)
                {
                    // Entering the write lock waits until every read lock held on _locker is
                    // released, so no reader runs during the load.
                    _locker.EnterWriteLock();
                    try
                    {
                        RetrieveSettingsConcrete();
                    }
                    finally
                    {
                        _locker.ExitWriteLock();
                    }
                }
            }
            finally
            {
                _locker.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Must be overridden. The base version throws CoreNotImplementedInDerivedClassesException,
        /// so RetrieveSettings fails on a class that does not override it.
        /// </summary>
        protected virtual void RetrieveSettingsConcrete()
        {
            throw new CoreNotImplementedInDerivedClassesException("SettingsProviderBase.RetrieveSettingsConcrete.");
        }

        /// <summary>
        /// Must also be overridden. SettingsRetrieved calls this inside RetrieveSettings, so
        /// without an override every RetrieveSettings call throws.
        /// </summary>
        protected virtual bool GetSettingsRetrieved()
        {
            throw new CoreNotImplementedInDerivedClassesException("SettingsProviderBase.GetSettingsRetrieved.");
        }

        /// <summary>
        /// Reloads the settings file through ConfigurationHelper.GetContainer on each call, then
        /// prefers a non-empty "section.MACHINE" section over the plain one. The container keeps
        /// the file name and directory so that the log entry and the exception can say where the
        /// empty section was looked for.
        /// </summary>
        protected IConfigurationSection GetSectionConcrete(string sectionName)
        {
            var container = ConfigurationHelper.GetContainer();
            var configuration = container.ConfigurationRoot;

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
                _logger.LogError("SettingsProviderBase.GetSectionConcrete -> section [{sectionName}] from [{fileName}] in [{appSettingsDir}] does not contain any items", sectionName, container.FileName, container.AppSettingsDir);
                throw new CoreConfigurationException($"SettingsProviderBase.GetSectionConcrete -> section [{sectionName}] from [{container.FileName}] in [{container.AppSettingsDir}] does not contain any items");
            }

            return section;
        }

        /// <summary>
        /// Uses the same lookup order as ConfigurationHelper's version, but logs each failure. The
        /// not-found exception thrown inside the try is caught by the handler below, so it is
        /// logged a second time and replaced by a new CoreConfigurationException.
        /// </summary>
        protected string GetStringValueConcrete(IConfigurationSection section, string sectionName, string key)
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
                    _logger.LogError("SettingsProviderBase.GetStringValueConcrete -> Failed to find Key [{key}] in section [{sectionName}] ", key, sectionName);
                    throw new CoreConfigurationException($"SettingsProviderBase.GetStringValueConcrete -> Failed to find Key [{key}] in section [{sectionName}] ");
                }

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "SettingsProviderBase.GetStringValueConcrete -> Failed to find Key [{key}] in section [{sectionName}] -> [{errorMessage}] ", key, sectionName, ex.Message);
                throw new CoreConfigurationException($"SettingsProviderBase.GetStringValueConcrete -> Failed to find Key [{key}] in section [{sectionName}] "); 
            }
            return returnValue;
        }

        /// <summary>
        /// A value of 0 counts as not found, so 0 is never returned. A machine-specific 0 falls
        /// through to the plain key, and a plain 0 throws. Example: with Port.HOST=0 and Port=80,
        /// the result is 80.
        /// </summary>
        protected int GetIntValueConcrete(IConfigurationSection section, string sectionName, string key)
        {
            int returnValue;
            try
            {
                var machineSpecificKey = GetMachineSpecificKey(key);
                if (!string.IsNullOrEmpty(machineSpecificKey))
                {
                    returnValue = section.GetInteger(machineSpecificKey);
                    if (returnValue != 0)
                    {
                        return returnValue;
                    }
                }

                returnValue = section.GetInteger(key);

                if (returnValue == 0)
                {
                    _logger.LogError("SettingsProviderBase.GetIntValueConcrete -> Failed to find Key [{key}] in section [{sectionName}] ", key, sectionName);
                    throw new CoreConfigurationException($"SettingsProviderBase.GetIntValueConcrete -> Failed to find Key [{key}] in section [{sectionName}] ");
                }

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "SettingsProviderBase.GetStringValueConcrete -> Failed to find Key [{key}] in section [{sectionName}] -> [{errorMessage}] ", key, sectionName, ex.Message);
                throw new CoreConfigurationException($"SettingsProviderBase.GetStringValueConcrete -> Failed to find Key [{key}] in section [{sectionName}] "); 
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the section, checks for Machinespecific Section first
        /// </summary>
        private string GetMachineSpecificSectionKey(string sectionKey)
        {
            if (string.IsNullOrEmpty(sectionKey))
            {
                throw new CoreConfigurationException("SettingsProviderBase.GetMachineSpecificSectionKey -> sectionKey not allowed to be empty ");
            }
            var returnValue = sectionKey;
            var machineName = GetMachineName();
            if (!string.IsNullOrEmpty(machineName))
            {
                returnValue = returnValue + "." + machineName;
            }
            return returnValue;
        }

        /// <summary>
        /// Returns a key, checks for Machinespecific Key first
        /// </summary>
        private string GetMachineSpecificKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new CoreConfigurationException("SettingsProviderBase.GetMachineSpecificKey -> key not allowed to be empty ");
            }
            var returnValue = key;
            var machineName = GetMachineName();
            if (!string.IsNullOrEmpty(machineName))
            {
                // Example: key "Timeout" on machine "srv2" gives "Timeout.SRV2".
                returnValue = returnValue + "." + machineName;
            }
            return returnValue;
        }

        /// <summary>
        /// Any exception reading the machine name is swallowed and leaves the empty string, so
        /// lookups then use only the plain names.
        /// </summary>
        private string GetMachineName()
        {
            string returnValue = "";
            try
            {
                returnValue = Environment.MachineName.ToUpperInvariant();
            }
            catch (Exception)
            {
            }
            return returnValue;
        }
        
    }
}
