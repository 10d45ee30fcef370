/*
 * Backs a configuration and status screen. LoadData fills the observable properties from persisted
 * Settings, App state and helper lookups (daylight saving, online time, connectivity, GPS).
 * Commands let the user reset activation, switch language or run a full sync. SyncDevice refreshes
 * remote data in a fixed order, then stamps LastSync and recolors the status text.
 */
namespace MiriRo.ViewModels;

public partial class ConfigViewModel : BaseViewModel
{
    [ObservableProperty]
    bool _isAuthenticated;

    [ObservableProperty]
    string _companyName = "";

    [ObservableProperty]
    string _activatedBy = "";

    [ObservableProperty]
    string _syncStatusTextColor = "";

    [ObservableProperty]
    string _dayLightSaving = "";

    [ObservableProperty]
    int _autoPhotoTime;

    [ObservableProperty]
    string _syncStatus = "...";

    [ObservableProperty]
    string _latLong = "";

    [ObservableProperty]
    string _accuracy = "";

    [ObservableProperty]
    string _haveInternet = "";

    [ObservableProperty]
    string _selectedLanguage = "";

    [ObservableProperty]
    DateTime? _timeDate;
    
    [ObservableProperty]
    bool _keepScreenOn;

    /// <summary>
    /// The generated hook runs on each assignment, so the assignment in LoadData also writes the
    /// loaded value back to Settings.
    /// </summary>
    partial void OnKeepScreenOnChanged(bool value)
    {
        Settings.KeepScreenOn = value;
    }

    public async Task LoadData()
    {
        try
        {
            AppVersion = $"Versão {AppConfig.AppVersion}";
            AutoPhotoTime = Settings.AutoPhotoTime;
            // An EmployeeID of zero is treated as no one signed in.
            IsAuthenticated = Settings.EmployeeID != 0;
            SelectedLanguage = App.ActualCulture.NativeName;

            SyncStatus = Settings.LastSync.ToString(App.ActualCulture);
            // Red when the last sync is more than two days old: a sync three days ago shows red,
            // one from yesterday shows dark blue.
            SyncStatusTextColor = (Settings.LastSync < DateTime.Now.AddDays(-2) ? "#F22020" : "#022D57");
            
            KeepScreenOn = Settings.KeepScreenOn;

            // All steps share one try, so an exception stops the later ones; if the GPS lookup
            // throws, equipment info is not loaded.
            CheckDayLightSaving();
            GetDateTime();
            await CheckInternetAsync();
            await GetGPSAsync();
            LoadEquipmentInfo();
        }
        catch (Exception ex)
        {
            ex.TrackError();
        }
    }

    void GetDateTime()
    {
        // Not awaited by callers, so TimeDate may be set after LoadData or SyncDevice has
        // returned, and errors here escape their catch blocks.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            var (res, _, _) = await TimeCheckHelper.OnlineDateTimeNowAsync(Settings.EmployeeID);
            TimeDate = res;
        });
    }

    void CheckDayLightSaving()
    {
        DayLightSaving = TimeCheckHelper.IsDaylightSavingTime() ? LanguageResource.Yes : LanguageResource.No;
    }
    
    void LoadEquipmentInfo()
    {
        // With no activation details, both properties become null rather than empty.
        CompanyName = App.ActivationDetails?.CompanyName;
        ActivatedBy = App.ActivationDetails?.EquipmentName;
    }

    [RelayCommand]
    async Task ResetActivation()
    {
        bool response = await Shell.Current.DisplayAlert(LanguageResource.Confirmation, LanguageResource.ChangeActivationText,
            LanguageResource.ChangeCode, LanguageResource.Cancel);

        if (response)
        {
            // The stored activation is removed before navigating to the activation page.
            App.Database.RemoveActivation();
            await Shell.Current.GoToAsync("ActivationPersonalDocumentPage");
        }
    }

    [RelayCommand]
    async Task ChangeLanguage()
    {
        try
        {
            var languages = LanguagesHelper.Languages();
            var language = await Shell.Current.DisplayActionSheet(LanguageResource.SelectLanguage, LanguageResource.Cancel, null,
                languages.Select(c => c.NativeName).ToArray());

            // A null result covers the sheet being dismissed without a choice.
            if (language == null || language == LanguageResource.Cancel)
            {
                return;
            }

            // The chosen native name is passed as shown; the label is then re-read from
            // App.ActualCulture so it reflects what was actually applied.
            LanguagesHelper.SetLanguage(language);
            SelectedLanguage = App.ActualCulture.NativeName;
            await Shell.Current.DisplayAlert(LanguageResource.Success, LanguageResource.ChangedLanguage, "OK");
        }
        catch (Exception ex)
        {
            ex.TrackError();
        }
    }

    [RelayCommand]
    async Task SyncDevice()
    {
        try
        {
            SyncStatus = LanguageResource.Syncing;
            
            // The equipment update comes before LoadEquipmentInfo so the labels show refreshed
            // values, and attendances are uploaded before synced ones are deleted.
            await EmployeeController.GetEmployees(true);
            await LocaleController.GetLocales(true);
            await ActivationController.UpdateEquipmentAsync(true);
            LoadEquipmentInfo();
            await AttendanceController.UploadAttendancesAsync();
            await AllowancesController.GetAllowanceTypesAsync(true);

            // Employee info and rule days are refreshed only when someone is signed in.
            if (Settings.EmployeeID != 0)
            {
                App.EmployeeInfo = App.Database.GetEmployee(Settings.EmployeeID);
                await RuleDayController.GetRuleDaysAsync(Settings.EmployeeID, true);
            }

            AttendanceHelper.DeleteSyncedAttendances(0);

            // Reached only if every earlier step succeeded; a failure keeps the previous LastSync
            // and shows Failure in red.
            Settings.LastSync = TimeCheckHelper.DateTimeNow();
            SyncStatus = Settings.LastSync.ToString(App.ActualCulture);
            SyncStatusTextColor = "#039876";
            GetDateTime();
        }
        catch (Exception ex)
        {
            ex.TrackError();
            SyncStatus = LanguageResource.Failure;
            SyncStatusTextColor = "#F22020";
        }
    }

    [RelayCommand]
    async Task CheckInternetAsync()
    {
        bool connected = await NetworkHelper.IsConnectedAsync();

        if (connected)
        {
            HaveInternet = LanguageResource.Connected;
        }
        else
        {
            HaveInternet = LanguageResource.NoConnection;
        }
    }

    [RelayCommand]
    async Task GetGPSAsync()
    {
        LatLong = LanguageResource.LookingLocation;
        // Cleared so a stale accuracy is not shown while the lookup runs.
        Accuracy = "";
        var location = await GeolocationHelper.GetGeolocationAsync();

        // Set even when the lookup reports a problem, with no decimals, so 12.6 becomes "13m".
        Accuracy = $"{location.Accuracy:N0}m";
        if (!location.HasProblem)
        {
            LatLong = $"Lat: {location.Latitude:N3} / Lon: {location.Longitude:N3}";
        }
        else
        {
            LatLong = $"Error: {location.Problem}";
        }
    }
}
