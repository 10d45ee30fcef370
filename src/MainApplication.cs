/*
 * Android application entry point; it forces light mode, strips Entry underlines and then builds
 * the MAUI app.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.App;
using Microsoft.Maui.Authentication;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Handlers;
using static Android.Icu.Text.Transliterator;

namespace MiriRo;

[Application]

public class MainApplication : MauiApplication
{
    public MainApplication(nint handle, JniHandleOwnership ownership) : base(handle, ownership)
    {
        // Keeps the app in light mode whatever the system theme is.
        AppCompatDelegate.DefaultNightMode = AppCompatDelegate.ModeNightNo;

        EntryHandler.Mapper.AppendToMapping("Entry", (handler, view) =>
        {
            if (view is Entry)
            {
                // A transparent tint hides the native underline on every Entry.
                handler.PlatformView.BackgroundTintList =
                    Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Transparent);
            }
        });
    }

    protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}
