/*
 * Contract exposing an application's name, version and a string-keyed configuration dictionary.
 */
using System.Collections.Generic;

namespace Prireto.Common.Core.Interfaces;

public interface IApplicationSettings
{
    string ApplicationName { get; }
    string ApplicationVersion { get; }
    IDictionary<string, string> Configuration { get; }
}
