/*
 * Holds an address read with Newtonsoft.Json. JsonProperty maps service keys such as municipality
 * onto City, and properties without the attribute match by their own name.
 */
using Newtonsoft.Json;

namespace MiriRo.Models
{
    public class AddressModel
    {
        public bool HasAddress { get; set; }

        [JsonProperty("freeformAddress")]
        public string CompleteAddress { get; set; } = "";

        [JsonProperty("extendedPostalCode")]
        public string PostalCode { get; set; } = "";

        public string StreetName { get; set; } = "";

        public string StreetNumber { get; set; } = "";

        [JsonProperty("municipality")]
        public string City { get; set; } = "";

        public string Country { get; set; } = "";

        [JsonProperty("municipalitySubdivision")]
        public string District { get; set; } = "";

        [JsonProperty("countryCodeISO3")]
        public string CountryCode { get; set; } = "";

        [JsonProperty("countrySubdivision")]
        public string State { get; set; } = "";
    }
}
