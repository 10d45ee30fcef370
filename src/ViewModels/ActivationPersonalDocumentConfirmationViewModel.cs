/*
 * Second step of activation by personal document. The employee arrives as a navigation query,
 * which fills the avatar and decides whether a new password must be created. Activate runs only
 * when IsComplete holds. It activates first, then downloads the employees and checks the typed
 * password against the downloaded record. If that check fails, or the new password cannot be
 * saved, the activation and all employees are removed again. Otherwise it loads the employee's
 * settings, keeps them connected and restarts the shell at the home page.
 */
using MiriRo.Models;

namespace MiriRo.ViewModels;

/// <summary>
/// The employee found by the document confirms it is them and proves it with their password (a
/// new one created too when their record asks for it); the device is then activated for them.
/// </summary>
[QueryProperty(nameof(Employee), nameof(Employee))]
public partial class ActivationPersonalDocumentConfirmationViewModel : BaseViewModel
{
    [ObservableProperty]
    string _avatar = "";

    [ObservableProperty]
    EmployeeModel _employee = new();

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsComplete))]
    bool _showCreatePassword;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsComplete))]
    string _firstPassword = "";

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsComplete))]
    string _secondPassword = "";

    [ObservableProperty]
    string _errorPasswordMessage = "";

    [ObservableProperty]
    bool _hasErrorPassword;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsComplete))]
    bool _confirmation;

    [ObservableProperty]
    bool _showPassword;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsComplete))]
    string _password = "";

    [ObservableProperty]
    string _errorMessage = "";

    [ObservableProperty]
    bool _errorVisible;

    /// <summary>
    /// For example, with the confirmation ticked, a password typed and ShowCreatePassword on, an
    /// empty second new password still makes this false.
    /// </summary>
    public bool IsComplete => Confirmation && !string.IsNullOrEmpty(Password)
        && (!ShowCreatePassword || (!string.IsNullOrEmpty(FirstPassword) && !string.IsNullOrEmpty(SecondPassword)));

    /// <summary>
    /// Each employee handed in through the query refreshes the avatar and the create-password flag.
    /// </summary>
    partial void OnEmployeeChanged(EmployeeModel value) => LoadData();

    public void LoadData()
    {
        Avatar = EmployeeHelper.AvatarURL(Employee);
        // A null employee, or one without ChangePassword, asks for no new password.
        ShowCreatePassword = Employee?.ChangePassword ?? false;
    }

    [RelayCommand]
    async Task Activate()
    {
        if (IsBusy || !IsComplete) return;

        ErrorVisible = HasErrorPassword = false;
        // A mismatch of the two new passwords stops here, before any network call.
        if (ShowCreatePassword && FirstPassword != SecondPassword)
        {
            ErrorPasswordMessage = LanguageResource.PassNotMatch;
            HasErrorPassword = true;
            return;
        }

        try
        {
            IsBusy = true;
            // The device is activated before the password is checked, because the password only
            // becomes available from the employee list downloaded after activation.
            var activation = await ActivationController.ActivateByPersonalDocument(Employee.PersonalDocument);
            if (activation.HasError)
            {
                ShowError(activation.Error);
                return;
            }

            // The token is bound to this employee: the list holds only them, password included.
            await EmployeeController.GetEmployees(true);
            var employee = App.Database.GetEmployee(Employee.EmployeeID);
            // The password typed here is compared with the password in the downloaded record.
            // UpdatePassword runs only when that matches and a new password is required. A missing
            // record fails the check, because Password is non-empty whenever IsComplete holds.
            if (employee?.Password != Password || (ShowCreatePassword && !await EmployeeController.UpdatePassword(employee.EmployeeID, FirstPassword)))
            {
                // Not proven (or the new password not saved): the device stays not activated.
                App.Database.RemoveActivation();
                App.Database.DeleteAllEmployees();
                // A wrong password shows the PIN/password message; otherwise the failure was the
                // password update, which shows the needs-internet message.
                ShowError(employee?.Password != Password ? LanguageResource.PinPassIncorrect.Trim() : LanguageResource.PassNeedInternet);
                return;
            }

            // Settings are loaded before the shell restarts, so the home page starts with this
            // employee's values.
            Settings.LoadEmployeeSettings(employee.EmployeeID);
            App.EmployeeInfo = employee;
            Settings.StayConnected = true;
            await ActivationHelper.RestartShellAsync("//HomePage");
        }
        catch (Exception ex)
        {
            // Exceptions are tracked and swallowed; the finally block always clears IsBusy.
            ex.TrackError();
        }
        finally
        {
            IsBusy = false;
        }
    }

    [RelayCommand]
    async Task Cancel()
    {
        await Shell.Current.GoToAsync("..");
    }

    void ShowError(string message)
    {
        ErrorMessage = message;
        ErrorVisible = true;
    }
}
