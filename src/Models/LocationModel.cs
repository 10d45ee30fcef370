/*
 * Holds an address read from JSON with Newtonsoft.Json, each attribute binding a differently named
 * JSON field to its property.
 */
using Newtonsoft.Json;

namespace MiriRo.Models;

public class LocationModel
{
    [JsonProperty("freeformAddress")] public string CompleteAddress { get; set; }
    [JsonProperty("extendedPostalCode")] public string PostalCode { get; set; }
    [JsonProperty("streetName")] public string StreetName { get; set; }
    [JsonProperty("streetNumber")] public string StreetNumber { get; set; }
    [JsonProperty("municipality")] public string City { get; set; }
    [JsonProperty("country")] public string Country { get; set; }
    [JsonProperty("municipalitySubdivision")] public string District { get; set; }
    [JsonProperty("countryCodeISO3")] public string CountryCode { get; set; }
    [JsonProperty("countrySubdivision")] public string State { get; set; }
    /// <summary>
    /// Has no JsonProperty attribute, so Newtonsoft binds it only from a JSON key matching its own
    /// name, and it stays false otherwise.
    /// </summary>
    public bool HasAddress { get; set; }
}
