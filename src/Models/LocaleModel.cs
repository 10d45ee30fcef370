/*
 * Describes a named locale with a point and an accuracy; its text fields start empty rather than
 * null.
 */
namespace MiriRo.Models
{
    public class LocaleModel
    {
        public int LocaleID { get; set; }

        public string Locale { get; set; } = "";

        public string Description { get; set; } = "";

        public double Latitude { get; set; }
        
        public double Longitude { get; set; }

        public double Accuracy { get; set; }
    }
}
