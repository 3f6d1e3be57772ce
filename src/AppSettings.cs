/*
 * Holds an application's name, version and configuration values; configuration keys are matched
 * ignoring case.
 */
using Prireto.Common.Core.Interfaces;

namespace Prireto.Common.Core;

public class AppSettings : IApplicationSettings
{
    public string ApplicationName { get; set; } = "";
    public string ApplicationVersion { get; set; } = "1.0";
    public IDictionary<string, string> Configuration { get; set; } = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
}
