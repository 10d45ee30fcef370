// Stand-in for MAUI's Android platform classes (Microsoft.Maui.MauiApplication and
// MauiAppCompatActivity from the Android build of Microsoft.Maui): the application object runs the
// app's CreateMauiApp when Android creates it, and the activity creates the app's window, which the
// phone (Android.App.Phone) then shows.
using Android.App;
using Android.OS;
using Android.Runtime;

namespace Microsoft.Maui;

public abstract class MauiApplication : Android.App.Application, IPlatformApplication
{
    protected MauiApplication(nint handle, JniHandleOwnership ownership) => Context = this;

    public static MauiApplication Current { get; private set; }
    public IServiceProvider Services { get; protected set; }
    public IApplication Application { get; protected set; }

    protected abstract MauiApp CreateMauiApp();

    public override void OnCreate()
    {
        Current = this;
        IPlatformApplication.Current = this;
        Services = CreateMauiApp().Services;
        Application = Services.GetRequiredService<IApplication>();
        base.OnCreate();
    }
}

public class MauiAppCompatActivity : Activity
{
    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        var app = MauiApplication.Current;
        var context = new MauiContext(Phone.Wrap(app.Services));
        Phone.Show((Microsoft.Maui.Controls.Window)app.Application.CreateWindow(new ActivationState(context)), context);
    }
}
