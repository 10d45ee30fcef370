// Stand-in for the phone itself (what Android and MAUI's Android handlers do for an app): the main
// thread's loop, the device's Essentials, the window on the screen (HostScreen), Shell presenting and
// the answers to alerts. AndroidHost and the tests start an app with Start and run it with RunUntil.
using System.Reflection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Platform;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using Window = Microsoft.Maui.Controls.Window;

namespace Android.App;

public static class Phone
{
    private static readonly MainLoop Loop = new();
    private static readonly HashSet<Shell> Presented = new();

    /// <summary>The phone's folder: files/ (AppDataDirectory), cache/, preferences.json.</summary>
    public static string DataDir { get; private set; }
    public static Activity Activity { get; private set; }
    public static Window Window { get; private set; }
    public static IServiceProvider Services => MauiApplication.Current?.Services;

    /// <summary>The page on the screen: the top modal page, else the Shell's (or NavigationPage's) current page.</summary>
    public static Page CurrentPage
    {
        get
        {
            var page = Window?.Page?.Navigation.ModalStack.LastOrDefault() ?? Window?.Page;
            return page switch { Shell shell => shell.CurrentPage, NavigationPage nav => nav.CurrentPage, _ => page };
        }
    }

    /// <summary>Plays Android's start on the calling thread, which becomes the main thread: settings
    /// stored as Preferences, the application object made and created, then the activity.</summary>
    public static void Start(Func<MauiApplication> application, Func<MauiAppCompatActivity> activity,
        IDictionary<string, string> settings = null, string dataDir = null)
    {
        Boot(new Dictionary<string, string>(settings ?? new Dictionary<string, string>()), dataDir);
        application().OnCreate();
        Activity = activity();
        Activity.Launch(null);
    }

    /// <summary>The same for an app that has no MainApplication/MainActivity of its own.</summary>
    public static void Start(Func<MauiApp> createMauiApp, IDictionary<string, string> settings = null, string dataDir = null) =>
        Start(() => new PlainApplication(createMauiApp), () => new MauiAppCompatActivity(), settings, dataDir);

    /// <summary>Runs the main loop on the calling thread until <paramref name="done"/> holds (true) or the
    /// time is up (false). Timeout.InfiniteTimeSpan runs until done.</summary>
    public static bool RunUntil(Func<bool> done, TimeSpan timeout) => Loop.RunUntil(done, timeout);

    public static void Run(TimeSpan time) => Loop.RunUntil(() => false, time);

    /// <summary>Runs the main loop until the task ends (30 s at most): its result or exception.</summary>
    public static void Wait(Task task, TimeSpan? timeout = null)
    {
        if (!RunUntil(() => task.IsCompleted, timeout ?? TimeSpan.FromSeconds(30))) throw new TimeoutException("The task did not end.");
        task.GetAwaiter().GetResult();
    }

    public static T Wait<T>(Task<T> task, TimeSpan? timeout = null)
    {
        Wait((Task)task, timeout);
        return task.Result;
    }

    /// <summary>The app goes to the background and comes back (Android's onStop, onResume).</summary>
    public static void Resume()
    {
        ((IWindow)Window).Stopped();
        ((IWindow)Window).Resumed();
    }

    private static void Boot(Dictionary<string, string> settings, string dataDir)
    {
        DataDir = Path.GetFullPath(dataDir ?? settings.GetValueOrDefault("DataDir") ?? Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "MiriRo.Phone"));
        Directory.CreateDirectory(DataDir);
        Loop.Reset();
        DispatcherProvider.SetCurrent(Loop);
        PlatformPatches.Install();
        Internal(typeof(MainThread), "SetCustomImplementation", (Func<bool>)(() => !Loop.IsDispatchRequired), (Action<Action>)(a => Loop.Dispatch(a)));
        foreach (var (type, device) in new (Type, object)[]
        {
            (typeof(Preferences), new PhonePreferences(Path.Combine(DataDir, "preferences.json"))),
            (typeof(FileSystem), new PhoneFileSystem(DataDir)), (typeof(DeviceInfo), new PhoneDeviceInfo()),
            (typeof(AppInfo), new PhoneAppInfo()), (typeof(Connectivity), new PhoneConnectivity()),
            (typeof(Geolocation), new PhoneGeolocation()), (typeof(Geocoding), new PhoneGeocoding()),
            (typeof(MediaPicker), new PhonePicker()), (typeof(FilePicker), new PhonePicker()), (typeof(DeviceDisplay), new PhoneDisplay()),
        })
            Internal(type, type.GetMethod("SetDefault", BindingFlags.Static | BindingFlags.NonPublic) != null ? "SetDefault" : "SetCurrent", device);
        DependencyService.RegisterSingleton<IFontNamedSizeService>(new PhoneFontSizes());
        foreach (var (key, value) in settings) Preferences.Set(key, value);
        foreach (var answer in settings.GetValueOrDefault("Answers", "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            HostScreen.Answers.Enqueue(answer.Trim().ToLowerInvariant() is "yes" or "y" or "true" or "accept" or "ok");
        foreach (var choice in settings.GetValueOrDefault("Choices", "").Split('|', StringSplitOptions.RemoveEmptyEntries))
            HostScreen.Choices.Enqueue(choice);
    }

    private static void Internal(Type type, string method, params object[] args) =>
        type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, args);

    /// <summary>The app's services plus the phone's answers to alerts, which MAUI's AlertManager
    /// looks up by key (its delegate convention).</summary>
    internal static IServiceProvider Wrap(IServiceProvider services) => new PhoneServices(services);

    /// <summary>What MAUI's Android window handler does: the window gets a handler holding the
    /// MauiContext, its pages are presented, and it goes through Android's start.</summary>
    internal static void Show(Window window, IMauiContext context)
    {
        Window = window;
        var handler = new WindowHandler();
        handler.SetMauiContext(context);
        window.Handler = handler;
        window.ChildAdded += (_, e) => { if (e.Element is Page page && page == window.Page) Present(page); };
        ((Microsoft.Maui.Controls.Application)window.Parent).PageAppearing += (_, page) =>
        {
            page.IsPlatformEnabled = true;
            if (page is not (Shell or IPageContainer<Page>)) HostScreen.Print("page", $"{Location()} {page.GetType().Name}".Trim());
        };
        Present(window.Page);
        ((IWindow)window).Created();
        ((IWindow)window).Resumed();
        ((IWindow)window).Activated();
    }

    /// <summary>The window's (new) page is shown. Shell builds no page by itself without a platform:
    /// its current content is created whenever the current item changes.</summary>
    private static void Present(Page page)
    {
        if (page == null) return;
        page.IsPlatformEnabled = true;
        // What the window does once its page has a platform view: modal navigation and alerts start.
        typeof(Window).GetMethod("OnPageHandlerChanged", BindingFlags.Instance | BindingFlags.NonPublic)!
            .Invoke(Window, [page, EventArgs.Empty]);
        if (page is Shell shell && Presented.Add(shell))
        {
            shell.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(Shell.CurrentItem)) Realize(shell); };
            Realize(shell);
        }
    }

    private static void Realize(Shell shell) =>
        (shell.CurrentItem?.CurrentItem?.CurrentItem as IShellContentController)?.GetOrCreateContent();

    /// <summary>Where the Shell is now (its CurrentState is set only after the navigation ends).</summary>
    private static string Location() => Window.Page is Shell { CurrentItem: { CurrentItem: { } section } item }
        ? typeof(Shell).Assembly.GetType("Microsoft.Maui.Controls.ShellNavigationManager")!.GetMethod("GetNavigationState")!
            .Invoke(null, [item, section, section.CurrentItem, section.Stack, section.Navigation.ModalStack, false]) is ShellNavigationState state
            ? state.Location.ToString() : null
        : null;

    private sealed class PhoneServices(IServiceProvider services) : IKeyedServiceProvider
    {
        public object GetService(Type type) => services.GetService(type);

        /// <summary>The question is printed; two-button alerts, action sheets and prompts take their
        /// answer from HostScreen's queues (accept, the first button, the initial text when empty).</summary>
        public object GetKeyedService(Type type, object key) => key switch
        {
            "Microsoft.Maui.Controls.DisplayAlert" => (Func<Page, AlertArguments, Task<bool>>)((_, a) =>
            {
                HostScreen.Print("alert", $"{a.Title} | {a.Message} [{a.Accept}|{a.Cancel}]");
                var accept = a.Accept != null && HostScreen.Answer();
                if (a.Accept != null) HostScreen.Print("alert answer", accept ? a.Accept : a.Cancel);
                return Task.FromResult(accept);
            }),
            "Microsoft.Maui.Controls.DisplayActionSheet" => (Func<Page, ActionSheetArguments, Task<string>>)((_, a) =>
                Answer("sheet", $"{a.Title} | {string.Join(" | ", a.Buttons)} [{a.Destruction}|{a.Cancel}]", a.Buttons.FirstOrDefault() ?? a.Cancel)),
            "Microsoft.Maui.Controls.DisplayPrompt" => (Func<Page, PromptArguments, Task<string>>)((_, a) =>
                Answer("prompt", $"{a.Title} | {a.Message}", a.InitialValue)),
            _ => (services as IKeyedServiceProvider)?.GetKeyedService(type, key),
        };

        private static Task<string> Answer(string kind, string question, string fallback)
        {
            HostScreen.Print(kind, question);
            var choice = HostScreen.Choose(fallback);
            HostScreen.Print(kind + " answer", choice);
            return Task.FromResult(choice);
        }

        public object GetRequiredKeyedService(Type type, object key) =>
            GetKeyedService(type, key) ?? throw new InvalidOperationException($"No service {type} for key {key}.");
    }

    /// <summary>The window's handler: no platform view, only the MauiContext that Shell builds pages with.</summary>
    private sealed class WindowHandler() : ElementHandler<IElement, object>(new PropertyMapper<IElement, WindowHandler>())
    {
        protected override object CreatePlatformElement() => new();
    }

    private sealed class PlainApplication(Func<MauiApp> create) : MauiApplication(0, Runtime.JniHandleOwnership.DoNotTransfer)
    {
        protected override MauiApp CreateMauiApp() => create();
    }
}

/// <summary>The main thread's queue: the dispatcher, the SynchronizationContext and the loop that runs
/// what they post, in order, with delayed items when due.</summary>
internal sealed class MainLoop : SynchronizationContext, IDispatcherProvider, IDispatcher
{
    private readonly PriorityQueue<Action, (DateTime Due, long Order)> queue = new();
    private long order;
    private Thread main;

    public void Bind()
    {
        main = Thread.CurrentThread;
        SetSynchronizationContext(this);
    }

    /// <summary>A new start: this thread is the main thread and nothing is queued.</summary>
    public void Reset()
    {
        lock (queue) queue.Clear();
        Bind();
    }

    public bool IsDispatchRequired => Thread.CurrentThread != main;
    public IDispatcher GetForCurrentThread() => this;
    public bool Dispatch(Action action) => Enqueue(action, TimeSpan.Zero);
    public bool DispatchDelayed(TimeSpan delay, Action action) => Enqueue(action, delay);
    public IDispatcherTimer CreateTimer() => new LoopTimer(this);
    public override SynchronizationContext CreateCopy() => this;
    public override void Post(SendOrPostCallback callback, object state) => Enqueue(() => callback(state), TimeSpan.Zero);

    public override void Send(SendOrPostCallback callback, object state)
    {
        if (!IsDispatchRequired) { callback(state); return; }
        using var done = new ManualResetEventSlim();
        Enqueue(() => { try { callback(state); } finally { done.Set(); } }, TimeSpan.Zero);
        done.Wait();
    }

    private bool Enqueue(Action action, TimeSpan delay)
    {
        lock (queue)
        {
            queue.Enqueue(action, (DateTime.UtcNow + delay, order++));
            Monitor.PulseAll(queue);
        }
        return true;
    }

    public bool RunUntil(Func<bool> done, TimeSpan timeout)
    {
        var end = timeout == Timeout.InfiniteTimeSpan ? DateTime.MaxValue : DateTime.UtcNow + timeout;
        Bind();
        while (!done())
        {
            if (DateTime.UtcNow >= end) return false;
            try { Next(end)?.Invoke(); }
            catch (Exception e) { HostScreen.Print("error", e.ToString()); }
        }
        return true;
    }

    /// <summary>The next item that is due; null after a short wait (so the condition is checked again).</summary>
    private Action Next(DateTime end)
    {
        lock (queue)
        {
            var now = DateTime.UtcNow;
            var wait = TimeSpan.FromMilliseconds(50);
            if (queue.TryPeek(out var action, out var key))
            {
                if (key.Due <= now) return queue.Dequeue();
                if (key.Due - now < wait) wait = key.Due - now;
            }
            if (end - now < wait) wait = end - now;
            if (wait > TimeSpan.Zero) Monitor.Wait(queue, wait);
            return null;
        }
    }

    private sealed class LoopTimer(MainLoop loop) : IDispatcherTimer
    {
        private int run;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning { get; private set; }
        public event EventHandler Tick;

        public void Start()
        {
            if (!IsRunning) Schedule(++run);
            IsRunning = true;
        }

        public void Stop() => (IsRunning, run) = (false, run + 1);

        private void Schedule(int current) => loop.DispatchDelayed(Interval, () =>
        {
            if (current != run) return;
            Tick?.Invoke(this, EventArgs.Empty);
            if (current != run) return;
            if (IsRepeating) Schedule(current);
            else IsRunning = false;
        });
    }
}
