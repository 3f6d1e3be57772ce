/*
 * Checks that the core exception type records the machine name, app domain name, thread identity
 * and extra key-value details. It also checks that the settings provider base class throws an
 * exception naming the virtual that a derived class did not override.
 */
using System.Collections.Specialized;
using Microsoft.Extensions.Logging.Abstractions;
using Prireto.Common.Core.Configuration;
using Prireto.Common.Core.Exceptions;

namespace Prireto.Common.Core.Tests;

public class ExceptionTests
{
    [Fact]
    public void ExceptionsCarryEnvironmentDetails()
    {
        var inner = new InvalidOperationException("inner");
        var exception = new CoreConfigurationException("outer", new NameValueCollection { { "file", "a.json" } }, inner);

        Assert.Equal("outer", exception.Message);
        Assert.Same(inner, exception.InnerException);
        Assert.Equal(Environment.MachineName, exception.MachineName);
        Assert.Equal(AppDomain.CurrentDomain.FriendlyName, exception.AppDomainName);
        Assert.Equal("a.json", exception.AdditionalInformation["file"]);
        Assert.NotEqual("not_defined", exception.ThreadIdentityName);
        // Passing a null collection still yields an AdditionalInformation that is empty rather
        // than null.
        Assert.Empty(new CoreConfigurationException((NameValueCollection)null!).AdditionalInformation);
    }

    [Fact]
    public void BaseVirtualsThatAreNotOverriddenThrow()
    {
        var provider = new BareSettingsProvider();
        // Load reaches RetrieveSettings. Because this provider overrides nothing, the first
        // failure comes from GetSettingsRetrieved.
        var thrown = Assert.Throws<CoreNotImplementedInDerivedClassesException>(provider.Load);
        Assert.Contains("GetSettingsRetrieved", thrown.Message);

        var partial = new PartialSettingsProvider();
        thrown = Assert.Throws<CoreNotImplementedInDerivedClassesException>(partial.Load);
        Assert.Contains("RetrieveSettingsConcrete", thrown.Message);
    }

    private class BareSettingsProvider() : SettingsProviderBase(NullLoggerFactory.Instance)
    {
        public void Load() => RetrieveSettings();
    }

    /// <summary>
    /// Overriding only GetSettingsRetrieved moves the failure on to RetrieveSettingsConcrete. This
    /// shows the order in which the base calls its virtuals.
    /// </summary>
    private sealed class PartialSettingsProvider : BareSettingsProvider
    {
        protected override bool GetSettingsRetrieved() => false;
    }
}
