namespace Prireto.Common.Core.Interfaces;

/// <summary>
///     Indicates that the implementing class has an integer ID property.
/// </summary>
public interface IHasIntegerId
{
    /// <summary>
    ///     The integer ID of the implementing class.
    /// </summary>
    int Id { get; }
}
