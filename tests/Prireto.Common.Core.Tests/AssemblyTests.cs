/*
 * Checks the reflection helpers against the library assembly, which is located through the Period
 * type. It covers version and name reads, version comparison, type listing across lists of
 * assemblies, and per-type queries. The nested private types give those queries a known
 * inheritance shape.
 */
using System.Reflection;
using Prireto.Common.Core.Exceptions;
using Prireto.Common.Core.Extensions;
using Prireto.Common.Core.Interfaces;

namespace Prireto.Common.Core.Tests;

public class AssemblyTests
{
    private static readonly Assembly Library = typeof(Period).Assembly;

    [Fact]
    public void VersionsCompareAndTypesAreListed()
    {
        Assert.Equal("1.0.0.0", Library.GetAssemblyVersion());
        Assert.Equal("Prireto.Common.Core", Library.GetAssemblyName());
        Assert.True(Library.CompareAssemblyVersion("0.9.0.0") > 0);
        Assert.Equal(0, Library.CompareAssemblyVersion("1.0.0.0"));
        Assert.True(Library.CompareAssemblyVersion("1.2") < 0);

        var types = Library.GetAllTypes();
        Assert.Contains(typeof(Period), types);
        Assert.DoesNotContain(typeof(StringExtensions), types);
    }

    [Fact]
    public void PublicAndDerivedTypesAreFound()
    {
        var assemblies = new List<Assembly>();
        assemblies.AddSafe(Library);
        // AddSafe is expected to skip the null, which the single-item check below confirms.
        assemblies.AddSafe(null!);

        var publicTypes = assemblies.GetAllPublicTypes();
        Assert.Single(assemblies);
        Assert.Contains(typeof(Period), publicTypes);
        // AssemblyTests is public but lives in the test assembly, so only types of the listed
        // assemblies are returned.
        Assert.DoesNotContain(typeof(AssemblyTests), publicTypes);

        var exceptions = assemblies.GetPublicTypesDerivedFrom(typeof(ExceptionBase));
        Assert.Contains(typeof(CoreConfigurationException), exceptions);
        Assert.DoesNotContain(typeof(ExceptionBase), exceptions);

        // Qualified because System.Reflection, imported above, also defines an AssemblyExtensions
        // type.
        var derived = Extensions.AssemblyExtensions.GetDerivedTypesBasedOnType(typeof(ExceptionBase));
        Assert.Contains(typeof(CoreConfigurationException), derived);
    }

    [Fact]
    public void TypeHelpersDescribeTheirType()
    {
        // Keyed also inherits IDisposable from its base and IHasKey through IKeyed, yet only the
        // directly declared IKeyed is expected.
        Assert.Equal([typeof(IKeyed)], typeof(Keyed).GetClassLevelInterfaces());
        Assert.Throws<NotSupportedException>(() => typeof(int).GetClassLevelInterfaces());
        Assert.Equal("Prireto.Common.Core.Tests", typeof(AssemblyTests).GetNamespace());
        Assert.Equal("Prireto.Common.Core.Tests", typeof(Keyed).GetNamespace());
        Assert.Equal("Prireto.Common.Core", typeof(Period).GetAssemblyName());
        Assert.True(typeof(int?).IsNullable());
        Assert.False(typeof(int).IsNullable());
        Assert.True(typeof(uint).IsIntegerOrLong());
        Assert.False(typeof(short).IsIntegerOrLong());
        // The protected field of the base class is found through the derived type, while the
        // private one is not listed.
        Assert.Equal(["_protected"], typeof(Keyed).GetProtectedFieldInfo().Select(f => f.Name));

        IList<Type> list = new List<Type> { typeof(int) };
        list.Add([typeof(string)]);
        Assert.Equal([typeof(int), typeof(string)], list);
    }

    /// <summary>
    /// Extends IHasKey so that Keyed carries an inherited interface beside the one it declares.
    /// </summary>
    private interface IKeyed : IHasKey;

    private class Disposable : IDisposable
    {
        protected int _protected = 1;
        private int _private;
        public void Dispose() => _private = _protected;
    }

    private sealed class Keyed : Disposable, IKeyed
    {
        public string Key => "key";
    }
}
