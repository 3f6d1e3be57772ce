namespace Prireto.Common.Core.Tests;

/// <summary>
/// A folder under the system's temporary path that is removed with everything in it.
/// </summary>
public sealed class TempFolder : IDisposable
{
    public string Path { get; } = Directory.CreateTempSubdirectory("prireto-").FullName;

    public string File(string name) => System.IO.Path.Combine(Path, name);

    public void Dispose() => Directory.Delete(Path, true);
}
