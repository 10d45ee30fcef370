/*
 * Holds one location reading with nullable coordinates, an integer accuracy, and flags plus a
 * GPSError that describe a problem or a fake reading.
 */
using MiriRo.Enum;

namespace MiriRo.Models
{
    public class GeolocationModel
    {
        public double? Latitude { get; set; }

        public double? Longitude { get; set; }

        public int Accuracy { get; set; }

        public bool HasProblem { get; set; }

        public bool IsFake { get; set; }

        public GPSError Problem { get; set; }        
    }    
}
