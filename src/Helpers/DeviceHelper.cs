/*
 * Reads Android device state: whether date, time and time zone are set automatically, a device
 * identifier, whether the screen is turned 180 degrees, and signs of root. Most checks catch
 * exceptions and fall back to a fixed answer.
 */
using System;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Debug = System.Diagnostics.Debug;

namespace MiriRo.Helpers
{
    public static class DeviceHelper
    {
        /// <summary>
        /// True only when both the auto time zone and auto time settings are above zero; both SDK
        /// branches read the same two settings. If either read throws, the device counts as
        /// automatic, so ValidateAutomaticDateTime lets the punch through.
        /// </summary>
        public static bool IsAutomaticTime()
        {
            try
            {
                if ((int)Build.VERSION.SdkInt >= 17)
                {
                    var autoTimezoneStatus = Android.Provider.Settings.System.GetInt(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.System.AutoTimeZone);
                    var autoTimeSetting = Android.Provider.Settings.System.GetInt(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.System.AutoTime);
                    if (autoTimezoneStatus > 0 && autoTimeSetting > 0)
                        return true;
                    return false;
                }
                else
                {
                    var autoTimezoneStatus = Android.Provider.Settings.System.GetInt(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.System.AutoTimeZone);
                    var autoTimeSetting = Android.Provider.Settings.System.GetInt(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.System.AutoTime);
                    if (autoTimezoneStatus > 0 && autoTimeSetting > 0)
                        return true;
                    return false;
                }
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the Android ID. On error it returns a new random GUID, which differs on every
        /// call.
        /// </summary>
        public static string SerialNumber()
        {
            try
            {
                return Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
            }
            catch
            {
                return Guid.NewGuid().ToString();
            }
        }

        /// <summary>
        /// Only Rotation180 returns true. Other rotations, or a missing window service or display,
        /// give false.
        /// </summary>
        public static bool IsUpSideDown()
        {
            var service = Android.App.Application.Context.GetSystemService(Context.WindowService)?.JavaCast<IWindowManager>();
            var rotation = service?.DefaultDisplay?.Rotation;
            switch (rotation)
            {
                case Android.Views.SurfaceOrientation.Rotation270:
                    Debug.WriteLine("iPhone/iPad is in Landscape Left mode", "MyApp");
                    break;
                case Android.Views.SurfaceOrientation.Rotation90:
                    Debug.WriteLine("iPhone/iPad is in Landscape Right mode", "MyApp");
                    break;
                case Android.Views.SurfaceOrientation.Rotation0:
                    Debug.WriteLine("iPhone/iPad is in Portrait Up mode", "MyApp");
                    return false;
                case Android.Views.SurfaceOrientation.Rotation180:
                    Debug.WriteLine("iPhone/iPad is in Portrait Down mode", "MyApp");
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Reports root when either check finds a sign of it; a check that throws counts as not
        /// rooted.
        /// </summary>
        public static bool IsDeviceCompromised()
        {
            return AndroidIsDeviceRooted();
        }
        /// <summary>
        /// Methods for detecting root on Android
        /// </summary>
        /// <returns>True if device is RootedS</returns>
        private static bool AndroidIsDeviceRooted()
        {
            return AndroidCheckRootMethod1() || AndroidCheckRootMethod2();
        }

        /// <summary>
        /// Checks if the device is rooted by searching for Test Keys.
        /// </summary>
        private static bool AndroidCheckRootMethod1()
        {
            try
            {
                // Build tags containing "test-keys" mean the system image was signed with test
                // keys.
                var buildTags = Build.Tags;
                return buildTags != null && buildTags.Contains("test-keys");
            }
            catch
            {
                return false;
            } 
        }

        /// <summary>
        /// Check root by search for su repository.
        /// </summary>
        private static bool AndroidCheckRootMethod2()
        {
            try
            {
                var paths = new[] { "/system/app/Superuser.apk", "/sbin/su", "/system/bin/su", "/system/xbin/su", "/data/local/xbin/su", "/data/local/bin/su", "/system/sd/xbin/su", "/system/bin/failsafe/su", "/data/local/su" };
                // A single existing path among these is enough.
                return paths.Select(path => new Java.IO.File(path)).Any(file => file.Exists());
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Methods for detecting jailBreak on iOS
        /// </summary>
        /// <returns>True if device is jailBroken</returns>
        public static bool IOSIsDeviceJailbroken()
        {
            return IOSCheckJailbreakMethod1() || IOSCheckJailbreakMethod2() || IOSCheckJailbreakMethod3();
        }

        private static bool IOSCheckJailbreakMethod1()
        {
            try
            {
                return false;
            }
            catch
            {
                return false;
            }
        }

        private static bool IOSCheckJailbreakMethod2()
        {
            try
            {
                return false;
            }
            catch
            {
                return false;
            }
        }

        private static bool IOSCheckJailbreakMethod3()
        {
            return false;
        }
    }
}
