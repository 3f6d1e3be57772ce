using System.Reflection;

using Prireto.Common.Core.Utils;

namespace Prireto.Common.Core.Extensions;

public static class AssemblyExtensions
{
    /// <summary>
    /// Gets the version of the given assembly, formatted as a string.
    /// </summary>
    /// <param name="assembly">The assembly to get the version from.</param>
    /// <returns>The assembly version in major.minor.build.revision format.</returns>
    public static string GetAssemblyVersion(this Assembly assembly)
    {
        // Version can be null, for example for dynamically created assemblies, so the fallback
        // string below covers that.
        var version = assembly.GetName().Version;

        if (version != null)
            return $"{version.Major}.{version.Minor}.{version.Build}.{version.Revision}";

        return "1.0.0.0";
    }

    /// <summary>
    /// Gets the name of the given assembly.
    /// </summary>
    /// <param name="assembly">The assembly to get the name from.</param>
    /// <returns>The assembly name, or an empty string if not available.</returns>
    public static string GetAssemblyName(this Assembly assembly)
    {
        return assembly.GetName().Name ?? string.Empty;
    }

    /// <summary>
    /// Compares the version of the given assembly with the specified version string.
    /// </summary>
    /// <param name="assembly">The assembly whose version should be compared.</param>
    /// <param name="assemblyVersion">The version string to compare against. Must use the same format as the assembly's version.</param>
    /// <returns>
    /// A signed integer indicating the comparison result:
    /// <para>less than 0 — the assembly's version is earlier than <paramref name="assemblyVersion"/>;</para>
    /// <para>0 — the assembly's version and <paramref name="assemblyVersion"/> are equal;</para>
    /// <para>greater than 0 — the assembly's version is later than <paramref name="assemblyVersion"/>.</para>
    /// </returns>
    /// <exception cref="FormatException">Thrown when the assembly version or <paramref name="assemblyVersion"/> cannot be parsed as a valid version string.</exception>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="assemblyVersion"/> is <c>null</c>.</exception>
    public static int CompareAssemblyVersion(this Assembly assembly, string assemblyVersion)
    {
        // GetAssemblyVersion never returns empty, so the -1 branch below cannot trigger with the
        // shown code.
        var aVersion = GetAssemblyVersion(assembly);

        if (string.IsNullOrEmpty(aVersion)) return -1;

        var v1 = new Version(aVersion);
        // Throws on null or on text that is not a valid version. Fewer components compare as
        // lower, so 1.0 is less than 1.0.0.0.
        var v2 = new Version(assemblyVersion);
        return v1.CompareTo(v2);
    }

    /// <summary>
    /// Retrieves all types defined in the specified assembly, excluding static classes.
    /// </summary>
    /// <param name="assembly">The assembly from which to retrieve types.</param>
    /// <returns>A list of <see cref="Type"/> objects representing all non-static types in the assembly.</returns>
    public static IList<Type> GetAllTypes(this Assembly assembly)
    {
        var types = new List<Type>();

        // GetTypes throws ReflectionTypeLoadException if any type cannot load, and then no partial
        // list is returned.
        foreach (var type in assembly.GetTypes())
        {
            // The runtime marks static classes as both abstract and sealed, which is how they are
            // filtered out.
            if (type.IsAbstract && type.IsSealed) continue;
            types.Add(type);
        }

        return types;
    }

    /// <summary>
    /// Gets all types from assemblies that start with "Prireto" and:
    /// 1. Implement the specified interface, OR
    /// 2. Are derived from the specified base class
    /// </summary>
    /// <param name="baseType">The interface or base class to search for.</param>
    /// <returns>List of types that match the criteria.</returns>
    public static IList<Type> GetDerivedTypesBasedOnType(Type baseType)
    {
        // Scans only the application base directory, not assemblies already loaded or those in
        // subfolders.
        var implementingTypes = new List<Type>();

        // Search for Prireto assemblies
        var assemblyFiles = Directory.GetFiles(AppContext.BaseDirectory)
            .Where(name => FileHelper.GetShortFileName(name).StartsWith("Prireto") && name.EndsWith(".dll"))
            .ToList();

        // Load and filter types
        foreach (var assemblyFile in assemblyFiles)
        {
            // LoadFrom gives back an assembly already loaded from that path, so its types match
            // baseType. Any failing file aborts the whole scan.
            var types = Assembly.LoadFrom(assemblyFile)
                .GetTypes()
                .Where(baseType.IsAssignableFrom) // Works for both interfaces and base classes
                .ToList();

            implementingTypes.AddRange(types);
        }

        return implementingTypes;
    }
}
