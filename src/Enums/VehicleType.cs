namespace Prireto.Common.Core.Enums;

/// <summary>
///     Conveyance types.
/// </summary>
public enum VehicleType
{
    /// <summary>
    ///     General-purpose test school vehicle.
    /// </summary>
    TEST = 0,

    /// <summary>
    ///     General-purpose large school vehicle.
    /// </summary>
    Bus = 1,

    /// <summary>
    ///     General-purpose small school vehicle, or large school vehicle, typically operating on a fixed route.
    /// </summary>
    Minibus = 2,

    /// <summary>
    ///     General-purpose school vehicle.
    /// </summary>
    Car = 8,

    /// <summary>
    ///     Conveyance for members of the general public, operating on mainline services.
    /// </summary>
    Train = 64,

    /// <summary>
    ///     Conveyance for members of the general public, operating on light-traffic urban services.
    /// </summary>
    LRV = 65,

    /// <summary>
    ///     Conveyance for members of the general public, operating on heavy-traffic urban services.
    /// </summary>
    HRV = 66,

    /// <summary>
    ///     Generic craft for conveying members of the general public across a body of water.
    /// </summary>
    FERRY = 132
}
