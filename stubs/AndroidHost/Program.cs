// Stand-in for Android starting the app (no Android type of its own): the Key=Value arguments are
// stored as Preferences, then Android.App.Phone makes MiriRo.MainApplication (which runs
// MauiProgram.CreateMauiApp), starts MiriRo.MainActivity (whose base creates the window) and runs
// the main loop until Ctrl+C or, with Exit=<seconds>, until that time is up. Pages, alerts, popups
// and snackbars are printed. Settings: see Phone and Essentials in stubs/Android.
using Android.App;
using Android.Runtime;

var settings = args.Select(a => a.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
var stop = false;
Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop = true; };

Phone.Start(() => new MiriRo.MainApplication(0, JniHandleOwnership.DoNotTransfer), () => new MiriRo.MainActivity(), settings);
Phone.RunUntil(() => stop, settings.TryGetValue("Exit", out var exit)
    ? TimeSpan.FromSeconds(double.Parse(exit, System.Globalization.CultureInfo.InvariantCulture))
    : Timeout.InfiniteTimeSpan);
