/*
 * Android launcher activity that shows the splash theme and then sets the status bar colour.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Microsoft.Maui.Controls.Internals;

namespace MiriRo;

/// <summary>
/// SingleTop reuses an activity already on top. The listed configuration changes are handled
/// without recreating the activity, and the screen stays portrait.
/// </summary>
[Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density, ScreenOrientation = ScreenOrientation.SensorPortrait)]
public class MainActivity : MauiAppCompatActivity
{
    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        // SetStatusBarColor needs API level 21 or above.
        if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
        {
            if (Window is not null)
            {
                Window.SetStatusBarColor(Android.Graphics.Color.ParseColor("#1D1E25"));
            }
        }
    }
}
