using System.Reflection;

namespace Prireto.Common.Core.Extensions;

public static class AssemblyListExtensions
{
    /// <summary>
    /// Adds the given assembly to the assembly list, if the assembly is not null.
    /// </summary>
    /// <param name="thisList">The assembly list to add the assembly to.</param>
    /// <param name="assembly">The assembly to add to the list.</param>
    public static void AddSafe(this IList<Assembly> thisList, Assembly assembly)
    {
        // A null assembly is silently skipped rather than throwing.
        if (assembly != null) thisList.Add(assembly);
    }

    /// <summary>
    /// Gets all (only) public types of the assemblies in the list.
    /// </summary>
    /// <param name="thisList">The list of <see cref="Assembly"/> types.</param>
    /// <returns>All (only) public types of the assemblies in the list.</returns>
    public static IList<Type> GetAllPublicTypes(this IList<Assembly> thisList)
    {
        List<Type> allPublicTypes = new List<Type>();
        foreach (var anAssembly in thisList)
        {
            // IsPublic is false for nested types, even public nested ones, so those are left out.
            var publicTypes = anAssembly.GetTypes().Where(item => item.IsPublic).ToList();
            allPublicTypes.AddRange(publicTypes);
        }

        return allPublicTypes;
    }

    /// <summary>
    /// Gets all (only) public types of the assemblies in the list that derive from the given base type.
    /// </summary>
    /// <param name="thisList">The list of <see cref="Assembly"/> types.</param>
    /// <param name="baseType">The base type.</param>
    /// <returns>All (only) public types of the assemblies in the list that derive from the given base type.</returns>
    public static IList<Type> GetPublicTypesDerivedFrom(this IList<Assembly> thisList, Type baseType)
    {
        List<Type> allPublicTypes = new List<Type>();
        foreach (var anAssembly in thisList)
        {
            var publicTypesFromAssembly = anAssembly.GetTypes()
                .Where(item => item.IsPublic)
                .Where(item => item.IsSubclassOf(baseType)).ToList();
            allPublicTypes.AddRange(publicTypesFromAssembly);
        }

        return allPublicTypes;
    }
}
