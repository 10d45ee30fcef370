/*
 * Holds app-wide static state: a lazily read culture, the local database, the activation record
 * and an in-memory attendance list. The constructor configures the file cache and control
 * licensing, subscribes to attendance-sync messages and purges expired cache entries. CreateWindow
 * places AppShell in the only window, and OnResume sends that shell back to the loading route
 * unless the processing flag is set.
 */
using MonkeyCache.FileStore;
using System.Linq;
using Syncfusion.Licensing;
using MiriRo.Data;
using MiriRo.Helpers;
using MiriRo.Mock;
using MiriRo.Models;
using MiriRo.Services;
using CommunityToolkit.Mvvm.Messaging;

namespace MiriRo;

public partial class App : Application
{
    /// <summary>
    /// Backing field for ActualCulture; assigning null makes the next read ask LanguagesHelper
    /// again.
    /// </summary>
    private static System.Globalization.CultureInfo _actualCulture;
    private static TWDatabase _database;
    private static ActivationModel _activationDetails;
    public static System.Collections.Generic.List<AttendanceModel> AttendancesCache { get; set; } = new();
    private static readonly object _lock = new object();

    public static System.Globalization.CultureInfo ActualCulture
    {
        get
        {
            if (_actualCulture == null)
            {
                _actualCulture = Helpers.LanguagesHelper.GetCulture();
            }

            return _actualCulture;
        }
        set
        {
            _actualCulture = value;
        }
    }

    public static TWDatabase Database
    {
        get
        {
            // Created on first access and then reused by every caller, including the
            // ActivationDetails getter.
            if (_database == null)
            {
                _database = new TWDatabase();
            }

            return _database;
        }
    }

    public static EmployeeModel EmployeeInfo { get; set; }

    public static ActivationModel ActivationDetails
    {
        get
        {
            // Double-checked locking: the outer test skips the lock once a record is cached. If
            // GetActivation returns null, nothing is cached and each later read queries the
            // database again.
            if (_activationDetails == null)
            {
                lock (_lock)
                {
                    if (_activationDetails == null)
                    {
                        _activationDetails = Database.GetActivation();
                    }
                }
            }

            return _activationDetails;
        }
        set
        {
            lock (_lock)
            {
                // Null is rejected, so the cached record can be replaced but never cleared through
                // this setter.
                _activationDetails = value ?? throw new ArgumentNullException(nameof(value));
            }
        }
    }

    public App()
    {
        // Clears the flag that OnResume checks, so a resume can return to the loading page unless
        // a task sets the flag again.
        Settings.ProcessingTask = false;

        // MonkeyCache needs ApplicationId set before Barrel.Current is first used, as it is a few
        // lines below.
        Barrel.ApplicationId = "MivoLix";

        //Syncfusion Key
        SyncfusionLicenseProvider.RegisterLicense("SYNCFUSION_LICENSE_KEY");

        InitializeComponent();

        // Pages send this after a punch and may leave at once, so the app itself uploads.
        WeakReferenceMessenger.Default.Register<MessengerSyncAttendancesService>(this, async (r, m) =>
        {
            // Only a message whose Value is true starts an upload; false is ignored.
            if (m.Value) await Controllers.AttendanceController.UploadAttendancesAsync();
        });

        try
        {
            // Any failure while purging expired entries is swallowed so that startup goes on.
            Barrel.Current.EmptyExpired();
        }
        catch { }
    }

    protected override Window CreateWindow(IActivationState activationState)
    {
        return new Window(new AppShell());
    }

    private static void MethodDEBUG()
    {
        Settings.TutorialDone = true;
        bool debugConnectWithEmp = true;
        if (debugConnectWithEmp)
        {
            Settings.StayConnected = true;
            Settings.EmployeeID = 131408;
        }
        else
        {
            Settings.EmployeeID = 0;
            Settings.StayConnected = false;
        }

        bool debugDontSyncBeforeSave = false;
        if (debugDontSyncBeforeSave)
        {
            Settings.DebugDontSync = true;
            AttendanceMock.CriaMarcacaoAbertaNoite(Settings.EmployeeID, 1);
        }
        else
        {
            Settings.DebugDontSync = false;
        }
    }

    protected override void OnResume()
    {
        // Runs only when the first window already shows AppShell, since Shell.Current is used
        // next.
        if (!Settings.ProcessingTask && Microsoft.Maui.Controls.Application.Current?.Windows?.FirstOrDefault()?.Page is AppShell)
        {
            // Not awaited, so OnResume returns before the navigation finishes.
            Shell.Current.GoToAsync("//LoadingPage");
        }
    }
}
