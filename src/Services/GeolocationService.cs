// All the code in this file is included in all platforms.
using MiriRo.Enum;
using MiriRo.Helpers;
using MiriRo.Models;

namespace MiriRo.Services;

public static class GeolocationService
{

    public static async Task<GeolocationModel> GetGPSAsync()
    {
        try
        {
            // Asks for a high-accuracy fix and waits at most 10 seconds for it.
            var request = new GeolocationRequest(GeolocationAccuracy.High, TimeSpan.FromSeconds(10));
            var location = await Geolocation.Default.GetLocationAsync(request);

            // A null location uses the same OtherException code as unexpected failures, so callers
            // can't tell the two apart by Problem alone.
            if(location == null)
            {
                return new GeolocationModel { HasProblem = true, Problem = GPSError.OtherException };
            }

            // Mock-provider locations are rejected before any coordinates are copied, so a faked
            // position never reaches the caller; IsFake is set only here.
            if (location.IsFromMockProvider)
            {
                return new GeolocationModel { HasProblem = true, IsFake = true, Problem = GPSError.FakeGPS };
            }
            // Accuracy is cut to an int, so 12.7 becomes 12; when accuracy is missing, it becomes
            // 9999.
            return new GeolocationModel()
            {
                Latitude = location.Latitude,
                Longitude = location.Longitude,
                Accuracy = (int)(location.Accuracy ?? 9999),
                HasProblem = false,
                Problem = GPSError.None
            };
        }
        catch (FeatureNotSupportedException)
        {
            // Each of the three known platform exceptions maps to its own GPSError value.
            return new GeolocationModel { HasProblem = true, Problem = GPSError.FeatureNotSupportedException };
        }
        catch (FeatureNotEnabledException)
        {
            return new GeolocationModel { HasProblem = true, Problem = GPSError.FeatureNotEnabledException };
        }
        catch (PermissionException)
        {
            return new GeolocationModel { HasProblem = true, Problem = GPSError.PermissionException };
        }
        catch (Exception ex)
        {
            // Only unexpected exceptions are sent to MonitorHelper; the known cases above return
            // without tracking.
            MonitorHelper.TrackError(ex);
            return new GeolocationModel { HasProblem = true, Problem = GPSError.OtherException };
        }      

    }
    
}
