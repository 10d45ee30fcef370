using System.Reflection;
using Android.App;
using Android.Runtime;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using MiriRo.Server;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiriRo.Tests;

/// <summary>
/// Starts the backend stand-in and the app as the README's start does, each test on a new phone
/// (its own data folder) and a freshly seeded backend. Tests are synchronous: the test's thread is
/// the app's main thread, and Phone.RunUntil runs the app until a condition holds.
/// </summary>
public static class TestApp
{
    static WebApplication _server;

    static readonly SemaphoreSlim[] AppSemaphores = typeof(App).Assembly.GetTypes()
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => f.FieldType == typeof(SemaphoreSlim))
        .Select(f => (SemaphoreSlim)f.GetValue(null)).ToArray();

    public static Store Store { get; private set; }

    /// <summary>A face picture the backend has enrolled for employee 101 (also a JPEG for the camera).</summary>
    public static string Face(string name) => Path.Combine(AppContext.BaseDirectory, "faces", name + ".jpg");

    /// <summary>
    /// A new backend and a new phone with the tutorial done, the position inside the head office's
    /// fence, the camera shooting Ana's face, plus the given Key=Value settings.
    /// </summary>
    public static void Start(params string[] settings)
    {
        if (_server != null)
        {
            // The previous phone's work in flight (an upload holding its semaphore) ends before
            // Phone.Start clears the main loop; else the semaphore is never released. The backend
            // stops first, as running the loop while it stops could start more of that work.
            Phone.Wait(_server.StopAsync());
            Assert.True(Phone.RunUntil(() => AppSemaphores.All(s => s.CurrentCount > 0), TimeSpan.FromSeconds(30)),
                "the previous test's work in flight did not end");
        }
        _server = StubServer.StartAsync().Result;
        Store = _server.Services.GetRequiredService<Store>();

        foreach (var field in typeof(App).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => !f.IsInitOnly))
            field.SetValue(null, null);
        App.EmployeeInfo = null;
        App.AttendancesCache = new();
        HostScreen.Answers.Clear();
        HostScreen.Choices.Clear();

        var values = new Dictionary<string, string>
        {
            ["URIServer"] = _server.Urls.First(),
            ["TutorialDone"] = "true",
            ["GPS"] = "-23.5505,-46.6333,10",
            ["CameraPicture"] = Face("ana"),
        };
        foreach (var pair in settings.Select(s => s.Split('=', 2)))
            values[pair[0]] = pair[1];

        var dataDir = Path.Combine(Path.GetTempPath(), "miriro-tests", Guid.NewGuid().ToString("N"));
        Phone.Start(() => new MainApplication(0, JniHandleOwnership.DoNotTransfer), () => new MainActivity(), values, dataDir);
    }

    /// <summary>Starts as an activated kiosk (codes of the seed's equipment 1) with employees downloaded.</summary>
    public static void StartActivated(params string[] settings)
    {
        Start(settings);
        var activation = Phone.Wait(MiriRo.Controllers.ActivationController.Activate("ABC123", "RH0001"));
        Assert.False(activation.HasError, activation.Error);
        Phone.Wait(MiriRo.Controllers.EmployeeController.GetEmployees(true));
    }

    /// <summary>Starts activated with the employee logged in and kept connected, on the home screen.</summary>
    public static void StartLoggedIn(int employeeID, params string[] settings)
    {
        StartActivated(settings);
        LogIn(employeeID);
    }

    /// <summary>The employee logged in (kept connected unless told), on the home screen.</summary>
    public static void LogIn(int employeeID, bool stayConnected = true)
    {
        Settings.LoadEmployeeSettings(employeeID);
        Settings.StayConnected = stayConnected;
        GoTo("//HomePage");
    }

    public static void GoTo(string route, IDictionary<string, object> parameters = null) =>
        Phone.Wait(parameters == null ? Shell.Current.GoToAsync(route) : Shell.Current.GoToAsync(route, parameters));

    /// <summary>Runs the app until the page of type T is on the screen, and gives it.</summary>
    public static T WaitPage<T>(int seconds = 15) where T : Page
    {
        Assert.True(Phone.RunUntil(() => Phone.CurrentPage is T, TimeSpan.FromSeconds(seconds)),
            $"{typeof(T).Name} not shown; on screen: {Phone.CurrentPage?.GetType().Name}");
        return (T)Phone.CurrentPage;
    }

    /// <summary>Runs the app until the condition holds.</summary>
    public static void WaitFor(Func<bool> condition, string what, int seconds = 15) =>
        Assert.True(Phone.RunUntil(condition, TimeSpan.FromSeconds(seconds)), $"timed out waiting for {what}");

    /// <summary>The view model behind the page on the screen.</summary>
    public static T ViewModel<T>() => (T)Phone.CurrentPage.BindingContext;

    public static bool Printed(string kind, string text) =>
        HostScreen.Log.ToArray().Any(l => l.StartsWith($"[{kind}]") && l.Contains(text));
}
