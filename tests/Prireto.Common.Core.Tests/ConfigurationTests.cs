/*
 * Checks configuration loading from the working directory. By default settings come from
 * appsettings.json, but appsettings.development.json is used when it exists. Keys or sections
 * suffixed with the upper-cased machine name override the plain ones. Helper reads throw
 * CoreConfigurationException on missing entries, while the IConfiguration extensions return
 * defaults. A derived SettingsProviderBase shows that loading runs once and that its protected
 * readers throw too. The collection below stops these tests from running in parallel, since one of
 * them writes a settings file.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Prireto.Common.Core.Configuration;
using Prireto.Common.Core.Exceptions;
using Prireto.Common.Core.Extensions;
using Prireto.Common.Core.Utils;

namespace Prireto.Common.Core.Tests;

/// <summary>
/// Tests that read or write settings in the working directory run one at a time.
/// </summary>
[CollectionDefinition("WorkingDirectory", DisableParallelization = true)]
public class WorkingDirectoryCollection;

/// <summary>
/// Membership in that collection keeps the temporary development file from being seen by a test
/// running at the same time.
/// </summary>
[Collection("WorkingDirectory")]
public class ConfigurationTests
{
    [Fact]
    public void SettingsComeFromAppSettingsJsonInTheWorkingDirectory()
    {
        // The expected values come from the appsettings.json in the working directory.
        var settings = AppSettingsHelper.Get();

        Assert.Equal("Prireto.Common.Core.Tests", settings.ApplicationName);
        Assert.Equal("2.1", settings.ApplicationVersion);
        Assert.Equal("2.1", settings.Configuration["version"]);
        Assert.Equal("appsettings.json", ConfigurationHelper.GetContainer().FileName);
        Assert.Equal("plain", ConfigurationHelper.GetStringValue("Settings", "Title"));
        Assert.True(ConfigurationHelper.GetBooleanValue("Settings", "Enabled"));
    }

    [Fact]
    public void DevelopmentFileAndMachineSpecificEntriesWin()
    {
        var machine = Environment.MachineName.ToUpperInvariant();
        var file = Path.Combine(Directory.GetCurrentDirectory(), "appsettings.development.json");
        // The $$ prefix makes {{...}} the interpolation, so JSON's single braces stay literal.
        File.WriteAllText(file, $$"""
            {
              "Settings": { "Title": "plain", "Title.{{machine}}": "machine key" },
              "Other": { "Title": "plain" },
              "Other.{{machine}}": { "Title": "machine section" }
            }
            """);
        try
        {
            // Once the development file exists, it is chosen over appsettings.json.
            Assert.Equal("appsettings.development.json", ConfigurationHelper.GetContainer().FileName);
            Assert.Equal("machine key", ConfigurationHelper.GetStringValue("Settings", "Title"));
            Assert.Equal("machine section", ConfigurationHelper.GetStringValue("Other", "Title"));
        }
        finally
        {
            // Deleted in finally so that later tests read appsettings.json again, even if an
            // assert fails.
            File.Delete(file);
        }
    }

    [Fact]
    public void MissingKeyOrEmptySectionThrows()
    {
        Assert.Throws<CoreConfigurationException>(() => ConfigurationHelper.GetStringValue("Settings", "Missing"));
        Assert.Throws<CoreConfigurationException>(() => ConfigurationHelper.GetStringValue("Missing", "Title"));
        Assert.Throws<CoreConfigurationException>(() => ConfigurationHelper.GetBooleanValue("Settings", "Missing"));
    }

    [Fact]
    public void RootAndSectionExtensionsReadTypedValues()
    {
        var root = ConfigurationHelper.Get();
        Assert.Equal(42, root.GetInteger("Settings:Count"));
        Assert.True(root.GetBoolean("Settings:Enabled"));
        // Unlike ConfigurationHelper, the root extensions give an empty string for a missing key.
        Assert.Equal(string.Empty, root.GetString("Settings:Missing"));

        var section = root.GetSection("Settings");
        Assert.Equal(0, section.GetInteger("Word"));
        Assert.True(section.GetBoolean("Missing", true));
        // Word holds neither a number nor a boolean, so the integer read gives 0 and the boolean
        // read falls back to the passed default.
        Assert.True(section.GetBoolean("Word", true));

        var pairs = root.GetSection("Settings:Pairs").GetDictionary();
        Assert.Equal("1", pairs["a"]);
        Assert.Equal("2", pairs["b"]);
    }

    [Fact]
    public void DerivedSettingsProviderLoadsThroughTheBase()
    {
        var provider = new TestSettingsProvider(NullLoggerFactory.Instance);
        provider.Load();
        // The second call finds GetSettingsRetrieved true and skips RetrieveSettingsConcrete, so
        // Loads stays 1.
        provider.Load();

        Assert.Equal(1, provider.Loads);
        Assert.Equal("plain", provider.Title);
        Assert.Equal(42, provider.Count);
        // The protected integer reader throws on the non-numeric Word, where section.GetInteger
        // gave 0.
        Assert.Throws<CoreConfigurationException>(() => provider.ReadInteger("Word"));
        Assert.Throws<CoreConfigurationException>(() => provider.ReadSection("Missing"));
    }

    private sealed class TestSettingsProvider(ILoggerFactory loggerFactory) : SettingsProviderBase(loggerFactory)
    {
        public int Loads { get; private set; }
        public string Title { get; private set; } = "";
        public int Count { get; private set; }

        public void Load() => RetrieveSettings();
        public int ReadInteger(string key) => GetIntValueConcrete(GetSectionConcrete("Settings"), "Settings", key);
        public void ReadSection(string name) => GetSectionConcrete(name);

        protected override bool GetSettingsRetrieved() => Loads > 0;

        protected override void RetrieveSettingsConcrete()
        {
            var section = GetSectionConcrete("Settings");
            Title = GetStringValueConcrete(section, "Settings", "Title");
            Count = GetIntValueConcrete(section, "Settings", "Count");
            Loads++;
        }
    }
}
