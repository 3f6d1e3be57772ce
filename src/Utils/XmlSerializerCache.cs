using System.Collections.Concurrent;
using System.Xml.Serialization;

namespace Prireto.Common.Core.Utils;

/// <summary>
/// Provides a thread-safe cache for XmlSerializer instances to improve performance
/// by avoiding repeated serializer creation
/// </summary>
public static class XmlSerializerCache
{
    /// <summary>
    /// Keyed by type plus root element name (with its namespace as "{namespace}name"), so the same
    /// type serialized under different roots gets a separate serializer. A null root name is its
    /// own key, distinct from any named root.
    /// </summary>
    private static readonly ConcurrentDictionary<(Type, string?), XmlSerializer>
        _cache = new();

    public static XmlSerializer GetSerializer(Type type, string? rootName = null)
    {
        var key = (type, rootName);
        // The static lambda captures nothing, so GetOrAdd may call it more than once under
        // contention; only one result is stored and returned to all callers.
        return _cache.GetOrAdd(key, static k =>
            k.Item2 != null
                ? new XmlSerializer(k.Item1, new XmlRootAttribute(k.Item2))
                : new XmlSerializer(k.Item1));
    }

    public static XmlSerializer GetSerializer(Type type, XmlRootAttribute root)
    {
        // The namespace goes into the key, so roots that differ only by namespace get their own
        // serializer; a root without one shares the key of the plain name.
        var key = (type, root.Namespace == null ? root.ElementName : $"{{{root.Namespace}}}{root.ElementName}");
        // This lambda captures root, so the stored serializer carries the attribute of the first
        // caller for that key.
        return _cache.GetOrAdd(key, k =>
            new XmlSerializer(k.Item1, root));
    }

    /// <summary>
    /// Generic convenience methods for cleaner code
    /// </summary>
    public static XmlSerializer GetSerializer<T>(string? rootName = null)
        => GetSerializer(typeof(T), rootName);

    public static XmlSerializer GetSerializer<T>(XmlRootAttribute root)
        => GetSerializer(typeof(T), root);
}
