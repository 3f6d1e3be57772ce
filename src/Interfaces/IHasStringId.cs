namespace Prireto.Common.Core.Interfaces;

/// <summary>
///     Indicates that the implementing class has a string ID property.
/// </summary>
public interface IHasStringId
{
    /// <summary>
    ///     The string ID of the implementing class.
    /// </summary>
    string Id { get; }
}
