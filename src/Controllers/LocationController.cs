using Microsoft.Maui.Devices.Sensors;

using MiriRo.Models;

namespace MiriRo.Controllers;

/// <summary>
/// Class responsible for the application's geolocation functions
/// </summary>
public static class LocationController
{
    /// <summary>
    /// This function will search the device's geolocation service to identify the current location
    /// details by geographic coordinates.
    /// </summary>
    /// <param name="lat">Latitude</param>
    /// <param name="lon">Longitude</param>
    /// <returns>Address details of the location, or null when none is found</returns>
    public static async Task<AddressModel> GetAddressAsync(double lat, double lon)
    {
        // Any geocoding failure, such as no service or no network, yields null rather than an
        // exception to the caller.
        try
        {
            IEnumerable<Placemark> placemarks = await Geocoding.GetPlacemarksAsync(lat, lon).ConfigureAwait(false);

            // An empty result means no address for these coordinates, so callers get null as on
            // failure.
            if (placemarks == null || !placemarks.Any())
                return null;

            Placemark placemark = placemarks.FirstOrDefault();

            // City is taken from SubAdminArea rather than Locality. Missing parts render as empty
            // text, e.g. ", 12 - X - Y - Z" when the street is unknown.
            return placemark != null
                ? new AddressModel
                {
                    HasAddress = true,
                    StreetName = placemark.Thoroughfare,
                    StreetNumber = placemark.SubThoroughfare,
                    PostalCode = placemark.PostalCode,
                    District = placemark.SubLocality,
                    City = placemark.SubAdminArea,
                    State = placemark.AdminArea,
                    Country = placemark.CountryName,
                    CountryCode = placemark.CountryCode,
                    CompleteAddress = $"{placemark.Thoroughfare}, {placemark.SubThoroughfare} - {placemark.SubAdminArea} - {placemark.AdminArea} - {placemark.PostalCode}"
                }
                : null;
        }
        catch (Exception)
        {
            return null;
        }
    }
}
