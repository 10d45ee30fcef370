/*
 * Checks and requests the runtime permissions for location while in use, camera, storage and phone
 * through MAUI's Permissions API. CheckAndRequestPermissionAsync walks them in a fixed order. For
 * each one it calls a Check method and calls the matching Request method only when the check is
 * not Granted, and it returns false as soon as a step reports a refusal. Check methods return the
 * status as an int that callers compare with (int)PermissionStatus.Granted, while Request methods
 * return bool or PermissionStatus. Every method catches its own exceptions and reports them to
 * MonitorHelper.TrackError, tagged with Settings.EmployeeID.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;

namespace MiriRo.Helpers;

public static class PermissionsHelper
{
    #region PUBLIC METHODS

    /// <summary>
    /// Returns false only when location is still not Granted after its request, or when the camera
    /// request is refused. Otherwise it returns true, including after a caught exception, because
    /// the catch falls through to the final return.
    /// </summary>
    public static async Task<bool> CheckAndRequestPermissionAsync()
    {
        try
        {
            // Check location permission
            var locationStatus = await CheckLocationAsync();
            // RequestLocationAsync returns Unknown when it throws, which is not Granted, so an
            // exception there also ends the chain with false.
            if (locationStatus != (int)PermissionStatus.Granted)
            {
                var result = await RequestLocationAsync();
                if (result != PermissionStatus.Granted)
                    return false;
            }

            // Check camera permission
            var cameraStatus = await CheckCameraAsync();
            if (cameraStatus != (int)PermissionStatus.Granted)
            {
                var cameraResult = await RequestCameraAsync();
                if (cameraResult == false)
                    return false;
            }

            // Check storage permission
            var storageResult = await RequestStorageAsync();
            // RequestStorageAsync does its own check before requesting and returns true in every
            // path, so this step never ends the chain.
            if (storageResult == false)
                return false;

            // Check phone permission
            var phoneStatus = await CheckPhoneAsync();
            if (phoneStatus != (int)PermissionStatus.Granted)
            {
                // On platforms other than Android RequestPhoneAsync asks for nothing, and it
                // returns true in every path, so a phone status that is not Granted still lets the
                // method succeed.
                var phoneResult = await RequestPhoneAsync();
                if (phoneResult == false)
                    return false;
            }
        }
        catch (Exception EX)
        {
            // Each catch tags the error with the current EmployeeID read from Preferences, which
            // is 0 when no employee is loaded.
            var additionalData = new Dictionary<string, string>
            {
                { nameof(Settings.EmployeeID), Settings.EmployeeID.ToString() }
            };
            MonitorHelper.TrackError(EX, additionalData);
        }

        return true;
    }

    /// <summary>
    /// Maps the camera status to an int: the Denied value for Denied, 0 for any other non-Granted
    /// status, and the Granted value otherwise, including when the check throws.
    /// </summary>
    public static async Task<int> CheckCameraAsync()
    {
        try
        {
            var cameraStatus = await Permissions.CheckStatusAsync<Permissions.Camera>();
            if (cameraStatus == PermissionStatus.Denied) return (int)PermissionStatus.Denied;
            if (cameraStatus != PermissionStatus.Granted) return 0;
        }
        catch (Exception EX)
        {
            var additionalData = new Dictionary<string, string>
            {
                { nameof(Settings.EmployeeID), Settings.EmployeeID.ToString() }
            };
            MonitorHelper.TrackError(EX, additionalData);
        }

        return (int)PermissionStatus.Granted;
    }

    /// <summary>
    /// Decides on the StorageRead status with the same mapping as CheckCameraAsync; an exception is
    /// logged and reported as Granted.
    /// </summary>
    public static async Task<int> CheckStorageAsync()
    {
        try
        {
            var storageReadStatus = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
            await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            if (storageReadStatus == PermissionStatus.Denied) return (int)PermissionStatus.Denied;
            if (storageReadStatus != PermissionStatus.Granted) return 0;
        }
        catch (Exception EX)
        {
            var additionalData = new Dictionary<string, string>
            {
                { nameof(Settings.EmployeeID), Settings.EmployeeID.ToString() }
            };
            MonitorHelper.TrackError(EX, additionalData);
        }

        return (int)PermissionStatus.Granted;
    }

    /// <summary>
    /// Returns the Denied value for Denied or on an exception, 2 for any other status that is not
    /// Granted, and the Granted value otherwise. CheckAndRequestPermissionAsync compares only with
    /// Granted, so 2 also leads to a request.
    /// </summary>
    public static async Task<int> CheckLocationAsync()
    {
        try
        {
            var locationStatus = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            if (locationStatus == PermissionStatus.Denied) return (int)PermissionStatus.Denied;
            if (locationStatus != PermissionStatus.Granted) return 2;
        }
        catch (Exception EX)
        {
            var additionalData = new Dictionary<string, string>
            {
                { nameof(Settings.EmployeeID), Settings.EmployeeID.ToString() }
            };
            MonitorHelper.TrackError(EX, additionalData);
            return (int)PermissionStatus.Denied;
        }

        return (int)PermissionStatus.Granted;
    }

    /// <summary>
    /// Uses the same mapping as CheckLocationAsync for the phone permission. Here an exception
    /// yields Denied, whereas CheckCameraAsync and CheckStorageAsync yield Granted.
    /// </summary>
    public static async Task<int> CheckPhoneAsync()
    {
        try
        {
            var phoneStatus = await Permissions.CheckStatusAsync<Permissions.Phone>();
            if (phoneStatus == PermissionStatus.Denied) return (int)PermissionStatus.Denied;
            if (phoneStatus != PermissionStatus.Granted) return 2;
        }
        catch (Exception EX)
        {
            var additionalData = new Dictionary<string, string>
            {
                { nameof(Settings.EmployeeID), Settings.EmployeeID.ToString() }
            };
            MonitorHelper.TrackError(EX, additionalData);
            return (int)PermissionStatus.Denied;
        }

        return (int)PermissionStatus.Granted;
    }


    /// <summary>
    /// Checks camera, storage read and storage write first, then requests each one that is not
    /// Granted. Returns false if any of the three is still not Granted afterwards; a thrown
    /// exception is logged and the method returns true.
    /// </summary>
    public static async Task<bool> RequestPermissionsAsync()
    {
        try
        {
            var cameraStatus = await Permissions.CheckStatusAsync<Permissions.Camera>();
            var storageReadStatus = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
            var storageWriteStatus = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();

            if (cameraStatus != PermissionStatus.Granted)
            {
                cameraStatus = await Permissions.RequestAsync<Permissions.Camera>();
            }


            if (storageReadStatus != PermissionStatus.Granted)
            {
                storageReadStatus = await Permissions.RequestAsync<Permissions.StorageRead>();
            }

            if (storageWriteStatus != PermissionStatus.Granted)
            {
                storageWriteStatus = await Permissions.RequestAsync<Permissions.StorageWrite>();
            }

            if (cameraStatus != PermissionStatus.Granted ||
                storageReadStatus != PermissionStatus.Granted ||
                storageWriteStatus != PermissionStatus.Granted)
            {
                return false;
            }
        }
        catch (Exception EX)
        {
            var additionalData = new Dictionary<string, string>
            {
                { nameof(Settings.EmployeeID), Settings.EmployeeID.ToString() }
            };
            MonitorHelper.TrackError(EX, additionalData);
        }

        return true;
    }

    /// <summary>
    /// Returns whether the camera ends up Granted after the request, if one was needed; on an
    /// exception the catch falls through to return true.
    /// </summary>
    public static async Task<bool> RequestCameraAsync()
    {
        try
        {
            var cameraStatus = await Permissions.CheckStatusAsync<Permissions.Camera>();
            if (cameraStatus != PermissionStatus.Granted) cameraStatus = await Permissions.RequestAsync<Permissions.Camera>();
            return cameraStatus == PermissionStatus.Granted;
        }
        catch (Exception EX)
        {
            var additionalData = new Dictionary<string, string>
            {
                { nameof(Settings.EmployeeID), Settings.EmployeeID.ToString() }
            };
            MonitorHelper.TrackError(EX, additionalData);
        }

        return true;
    }

    /// <summary>
    /// Requests StorageRead when it is not Granted but does not read the answer. The method returns
    /// true whether the user grants, refuses or an exception occurs.
    /// </summary>
    public static async Task<bool> RequestStorageAsync()
    {
        try
        {
            var storageStatus = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
            if (storageStatus != PermissionStatus.Granted)
                await Permissions.RequestAsync<Permissions.StorageRead>();
        }
        catch (Exception EX)
        {
            var additionalData = new Dictionary<string, string>
            {
                { nameof(Settings.EmployeeID), Settings.EmployeeID.ToString() }
            };
            MonitorHelper.TrackError(EX, additionalData);
        }

        return true;
    }

    /// <summary>
    /// Returns the checked status when it is already Granted, otherwise the answer to the request;
    /// on an exception it returns Unknown.
    /// </summary>
    public static async Task<PermissionStatus> RequestLocationAsync()
    {
        try
        {
            var locationStatus = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            if (locationStatus != PermissionStatus.Granted)
                locationStatus = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            return locationStatus;
        }
        catch (Exception EX)
        {
            var additionalData = new Dictionary<string, string>
            {
                { nameof(Settings.EmployeeID), Settings.EmployeeID.ToString() }
            };
            MonitorHelper.TrackError(EX, additionalData);

            return PermissionStatus.Unknown;
        }
    }

    /// <summary>
    /// Requests the phone permission only on Android, without checking it first. The outcome is not
    /// inspected, and true is returned on every platform and on exceptions.
    /// </summary>
    public static async Task<bool> RequestPhoneAsync()
    {
        try
        {
            if (DeviceInfo.Platform == DevicePlatform.Android) await Permissions.RequestAsync<Permissions.Phone>();
        }
        catch (Exception EX)
        {
            var additionalData = new Dictionary<string, string>
            {
                { nameof(Settings.EmployeeID), Settings.EmployeeID.ToString() }
            };
            MonitorHelper.TrackError(EX, additionalData);
        }

        return true;
    }

    #endregion
}
