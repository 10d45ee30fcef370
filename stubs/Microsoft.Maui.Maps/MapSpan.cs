// Stand-in for Microsoft.Maui.Maps (no map renderer here): the region type CustomMap names.
using Microsoft.Maui.Devices.Sensors;

namespace Microsoft.Maui.Maps;

public class MapSpan(Location center, double latitudeDegrees, double longitudeDegrees)
{
    public Location Center { get; } = center;
    public double LatitudeDegrees { get; } = latitudeDegrees;
    public double LongitudeDegrees { get; } = longitudeDegrees;
}
