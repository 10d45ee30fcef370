using Microsoft.Maui.Devices.Sensors;
using MiriRo.Controllers;
using MiriRo.Models;

namespace MiriRo.Helpers;

/// <summary>
/// Auxiliar class for location functionality, validation, and distance calculation
/// </summary>
public static class LocaleHelper
{
    /// <summary>
    /// Procura a localização mais próxima da localização atual e retorna se trouxer algo. Caso esteja fora de tudo, retorna null
    /// </summary>
    public static async Task<LocaleModel?> GetLocaleAsync(GeolocationModel geolocation)
    {
        // Returns null when there is no usable fix or no registered sites, so callers treat both
        // as being outside every site.
        if (geolocation == null || geolocation.HasProblem)
        {
            return null;
        }

        var locales = await LocaleController.GetLocales(false, false);
        if (locales.Count == 0) return null;

        return FindNearestLocation(geolocation, locales);
    }

    /// <summary>
    /// Finds the nearest location within its specific accuracy range
    /// </summary>
    /// <param name="geolocation">Current user geolocation</param>
    /// <param name="locales">List of available locations</param>
    /// <returns>Nearest valid location or null if none found</returns>
    private static LocaleModel? FindNearestLocation(GeolocationModel? geolocation, List<LocaleModel> locales)
    {
        try
        {
            // Validate input
            if (geolocation == null ||
                geolocation.HasProblem ||
                geolocation.Latitude == null ||
                geolocation.Longitude == null)
            {
                return null;
            }

            // Validate user coordinates
            if (!IsValidCoordinate(geolocation.Latitude, geolocation.Longitude))
            {
                return null;
            }

            LocaleModel? nearest = null;
            double minDistance = double.MaxValue;

            var currentLocation = new Microsoft.Maui.Devices.Sensors.Location(geolocation.Latitude.Value, geolocation.Longitude.Value);

            foreach (var locale in locales)
            {
                // Validate location coordinates
                if (!IsValidCoordinate(locale.Latitude, locale.Longitude))
                {
                    continue;
                }

                var localeLocation = new Microsoft.Maui.Devices.Sensors.Location(locale.Latitude, locale.Longitude);
                var distance = Microsoft.Maui.Devices.Sensors.Location.CalculateDistance(
                    currentLocation,
                    localeLocation,
                    DistanceUnits.Kilometers) * 1000; // Convert to meters

                // Check if this location is within its own accuracy range
                if (distance <= locale.Accuracy && distance < minDistance)
                {
                    nearest = locale;
                    minDistance = distance;
                }
            }

            return nearest;
        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
            return null;
        }
    }

    /// <summary>
    /// Validates if coordinates are within valid ranges
    /// </summary>
    private static bool IsValidCoordinate(double? latitude, double? longitude)
    {
        return latitude.HasValue &&
               longitude.HasValue &&
               latitude >= -90 &&
               latitude <= 90 &&
               longitude >= -180 &&
               longitude <= 180;
    }
}
