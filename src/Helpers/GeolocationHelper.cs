/*
 * Produces a GPS fix for attendance, with retries and accuracy checks, and turns a fix into an
 * address whose detail shrinks as accuracy gets worse. A fix with no problem is cached in static
 * fields for five minutes. FillAddressAsync reuses its cached address only while that cached fix
 * is still fresh. When activation allows working without GPS, problems are cleared on the returned
 * fix only after the caching decision, so a bad fix is never cached. Exceptions are reported
 * through MonitorHelper and returned as models with HasProblem set.
 */
using MiriRo.Enum;
using MiriRo.Models;
using MiriRo.Services;

namespace MiriRo.Helpers;

public static class GeolocationHelper
{
    /// <summary>
    /// Starts out marked as a problem, so the first call always reads the GPS.
    /// </summary>
    static GeolocationModel _lastGeolocation = new()
    {
        HasProblem = true
    };

    static AddressModel _lastAddress = new()
    {
        HasAddress = false
    };

    static DateTime _lastGeolocationUpdate;

    public static async Task<GeolocationModel> GetGeolocationAsync()
    {
        try
        {
            var now = DateTime.Now;

            // The cache is used only if it holds a fix with no problem that is under five minutes
            // old.
            if (!_lastGeolocation.HasProblem && (now - _lastGeolocationUpdate).TotalMinutes < 5)
            {
                return _lastGeolocation;
            }

            // Get Geolocation
            var geolocation = await GeolocationService.GetGPSAsync();

            // Internal Error - Try getting the GPS another 5 times
            var count = 0;
            // Only OtherException triggers these retries. There are up to five more reads 200 ms
            // apart, stopping at the first read with no problem.
            if (geolocation.HasProblem && geolocation.Problem == Enum.GPSError.OtherException)
            {
                do
                {
                    count++;
                    if (count > 5)
                    {
                        break;
                    }

                    await Task.Delay(200);
                    geolocation = await GeolocationService.GetGPSAsync();
                }
                while (geolocation.HasProblem);
            }

            // Desired Accuracy - Try getting the GPS another 5 times
            count = 0;
            // While the fix has no problem but is not precise enough, up to five more reads are
            // taken 100 ms apart.
            while (!geolocation.HasProblem && !WithinAccuracy(geolocation.Accuracy))
            {
                count++;
                if (count > 5) 
                {
                    break;
                }

                await Task.Delay(100);
                geolocation = await GeolocationService.GetGPSAsync();
            }

            if (!geolocation.HasProblem)
            {
                if (!WithinAccuracy(geolocation.Accuracy))
                {
                    geolocation.HasProblem = true;
                    geolocation.Problem = Enum.GPSError.AccuracyNotAchieved;
                }
            }
            else if (geolocation.IsFake)
            {
                geolocation.HasProblem = true;
                geolocation.Problem = Enum.GPSError.FakeGPS;
            }

            if (!geolocation.HasProblem)
            {
                _lastGeolocation = geolocation;
                _lastGeolocationUpdate = DateTime.Now;
            }

            // This runs after the caching decision, so a fix cleared here reaches the caller but
            // is never stored in the cache.
            if (App.ActivationDetails.AllowNoGPS)
            {
                geolocation.HasProblem = false;
                geolocation.Problem = Enum.GPSError.None;
            }

            return geolocation;
        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
            return new()
            {
                HasProblem = true,
                Problem = Enum.GPSError.OtherException
            };
        }
    }

    private static bool WithinAccuracy(double accuracy)
    {
        // Passes when accuracy is within Settings.GPSDesiredAccuracy, when accuracy does not block
        // attendance, or when working without GPS is allowed. In the last two cases the accuracy
        // retry loop never runs.
        return accuracy <= Settings.GPSDesiredAccuracy || !Settings.GPSPrecisionBlockAttendance || App.ActivationDetails.AllowNoGPS;
    }

    public static string GPSError(GPSError problem)
    {
        // Values with no mapping get a generic message asking the user to contact support.
        return problem switch
        {
            Enum.GPSError.None => "GPS inválido, tentando novamente",
            Enum.GPSError.FeatureNotSupportedException => Resources.LanguageResource.LanguageResource.GPSOFF,
            Enum.GPSError.FeatureNotEnabledException => Resources.LanguageResource.LanguageResource.GpsNotAuthorized,
            Enum.GPSError.PermissionException => Resources.LanguageResource.LanguageResource.GpsNotAuthorized,
            Enum.GPSError.AccuracyNotAchieved => Resources.LanguageResource.LanguageResource.GPSAccuracyNotAchievedDetails,
            Enum.GPSError.FakeGPS => Resources.LanguageResource.LanguageResource.GPSFakeDetails,
            _ => "GPS com erro não identificado\nSolicite apoio à equipe de suporte se o erro continuar",
        };
    }

    public async static Task<AddressModel> FillAddressAsync(GeolocationModel geolocation)
    {
        var now = DateTime.Now;

        // A fix with a problem or without coordinates returns an empty address and leaves the
        // cached address unchanged.
        if (geolocation.HasProblem || geolocation.Latitude == null || geolocation.Longitude == null) 
        { 
            return new AddressModel() 
            { 
                HasAddress = false 
            };
        }

        // Freshness is judged by the cached fix's timestamp, not by the coordinates passed in, so
        // a recent cached address is returned even for a different fix.
        if (_lastAddress.HasAddress && !_lastGeolocation.HasProblem)
        {
            if ((now - _lastGeolocationUpdate).TotalMinutes < 5)
            {
                return _lastAddress;
            }
        }

        try
        {
            // Avoid common situations where the geolocation is returning 0, 0 coordinates (Null Island)
            if (Math.Abs(geolocation.Latitude.Value) < 0.0001 &&
                Math.Abs(geolocation.Longitude.Value) < 0.0001)
            {
                _lastAddress = new AddressModel() 
                { 
                    HasAddress = false 
                };
                return _lastAddress;
            }

            AddressModel? address;

            try
            {
                address = await Controllers.LocationController.GetAddressAsync(geolocation.Latitude.Value, geolocation.Longitude.Value);
                if (address == null)
                {
                    _lastAddress = new()
                    {
                        HasAddress = false
                    };

                    return _lastAddress;
                }
            }
            catch
            {
                _lastAddress = new()
                {
                    HasAddress = false
                };

                return _lastAddress;
            }

            // Restrict GPS Info
            if (geolocation.Accuracy > 20)
            {
                address.StreetNumber = string.Empty;
            }

            if (geolocation.Accuracy > 50)
            {
                address.StreetName = string.Empty;
            }

            if (geolocation.Accuracy > 300)
            {
                address.PostalCode = string.Empty;
                address.District = string.Empty;
            }

            if (geolocation.Accuracy > 1000)
            {
                address.City = string.Empty;
            }

            if (geolocation.Accuracy > 50000)
            {
                address.State = string.Empty;
            }

            // A failed lookup also overwrites the cache, but with HasAddress false, so that empty
            // address is never reused.
            _lastAddress = address;

            return address;
        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
            return new AddressModel()
            {
                HasAddress = false
            };
        }
    }
}
