using System.Collections.Generic;

namespace Prireto.Common.Core.Interfaces;

// A generic interface wouldn't necessarily allow a quick comparison of new and existing data types using
// a relational db.
public interface ISupportsNeedsUpdating
{
    /// <summary>
    /// Implementations receive the non-generic interface and must check the concrete type of source
    /// or other before copying or comparing.
    /// </summary>
    void UpdateFromSource(ISupportsNeedsUpdating source);
    bool NeedsUpdating(ISupportsNeedsUpdating other);
    IList<string> Keys { get; }
}
