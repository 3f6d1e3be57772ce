namespace Prireto.Common.Core;

/// <summary>
/// Represents a single point in a GTFS shape file
/// </summary>
/// <param name="Latitude">The latitude of the point on the earth.</param>
/// <param name="Longitude">The longitude of the point on the earth.</param>
/// <param name="DistanceTravelled">The actual distance travelled from the start of the shape to the current point.</param>
public sealed record ShapePoint(double Latitude, double Longitude, double? DistanceTravelled = null);
