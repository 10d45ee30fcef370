/*
 * PIN entry screen, the first login step. Keypad commands build the PIN. Login looks it up
 * locally, downloading the employees once if needed, then passes it to the password page.
 * ForceSync downloads employees and equipment, uploads attendances and reloads the screen's flags.
 * LoadData reads the remembered PIN and the activation's flags.
 */
namespace MiriRo.ViewModels;

public partial class PinViewModel : BaseViewModel
{
    [ObservableProperty]
    double _imageOpacity = 1;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsPINEnabled))]
    string _pin = "";

    [ObservableProperty]
    bool _facialIsVisible;

    [ObservableProperty]
    bool _showConfig;

    public bool IsPINEnabled => !string.IsNullOrEmpty(Pin);

    public void LoadData()
    {
        // The saved PIN is prefilled only when RememberPin is set.
        Pin = Settings.RememberPin ? Settings.PIN : "";
        AppVersion = $"{LanguageResource.AppVersion}: {AppConfig.AppVersion}";
        FacialIsVisible = App.ActivationDetails?.AllowFacial ?? false;
        // Before any activation, facial login is hidden and the settings entry is shown.
        ShowConfig = App.ActivationDetails?.ShowConfig ?? true;
    }

    [RelayCommand]
    void Key(string digit) => Pin += digit;

    [RelayCommand]
    void Delete() => Pin = "";

    /// <summary>
    /// Drops the last character, so "1234" becomes "123"; an empty PIN stays empty.
    /// </summary>
    [RelayCommand]
    void Correct() => Pin = Pin.Length > 0 ? Pin[..^1] : "";

    /// <summary>A PIN not on the device may be an employee added since the last download.</summary>
    [RelayCommand]
    async Task Login()
    {
        if (IsBusy || !IsPINEnabled) return;

        try
        {
            IsBusy = true;
            var employee = App.Database.GetEmployee(Pin);
            if (employee == null)
            {
                // A PIN not found locally forces one employee download and a second lookup.
                await EmployeeController.GetEmployees(true);
                employee = App.Database.GetEmployee(Pin);
            }

            if (employee == null)
            {
                PopupHelper.Show(LanguageResource.Ops, LanguageResource.PinPassIncorrect);
                // An unknown PIN is cleared so the user starts over.
                Pin = "";
                return;
            }

            // The PIN is saved whether or not RememberPin is set; LoadData shows it only when
            // RememberPin is set.
            Settings.PIN = Pin;
            await Shell.Current.GoToAsync(nameof(PasswordPage), new Dictionary<string, object> { ["Pin"] = Pin });
        }
        catch (Exception ex)
        {
            ex.TrackError();
        }
        finally
        {
            IsBusy = false;
        }
    }

    [RelayCommand]
    async Task ForceSync()
    {
        if (IsBusy) return;

        try
        {
            IsBusy = true;
            // The image is dimmed while syncing and restored in finally.
            ImageOpacity = 0.3;
            await EmployeeController.GetEmployees(true);
            // The equipment refresh is forced, and LoadData afterwards picks up any change to the
            // facial and settings flags.
            await ActivationController.UpdateEquipmentAsync(true);
            await AttendanceController.UploadAttendancesAsync();
            LoadData();
            SnackbarHelper.Show(LanguageResource.SyncOk);
        }
        catch (Exception ex)
        {
            ex.TrackError();
        }
        finally
        {
            ImageOpacity = 1;
            IsBusy = false;
        }
    }

    [RelayCommand]
    async Task OpenBelsaTec()
    {
        await Shell.Current.GoToAsync(nameof(BelsaTecPage));
    }

    [RelayCommand]
    async Task OpenConfig()
    {
        await Shell.Current.GoToAsync(nameof(ConfigPage));
    }
}
