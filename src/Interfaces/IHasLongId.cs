namespace Prireto.Common.Core.Interfaces;

/// <summary>
///     Indicates that the implementing class has a long ID property.
/// </summary>
public interface IHasLongId
{
    /// <summary>
    ///     The long ID of the implementing class.
    /// </summary>
    long Id { get; }
}
