/*
 * Second login step. The PIN comes from the PIN page as a query, and the typed password is checked
 * through EmployeeHelper.LoginAsync. On success the employee's settings are loaded and the route
 * depends on whether a password change is required.
 */
namespace MiriRo.ViewModels;

[QueryProperty(nameof(Pin), nameof(Pin))]
public partial class PasswordViewModel : BaseViewModel
{
    [ObservableProperty]
    string _pin = "";

    [ObservableProperty]
    string _password = "";

    [ObservableProperty]
    string _errorMessage = "";

    [ObservableProperty]
    bool _hasError;

    [RelayCommand]
    async Task Login()
    {
        if (IsBusy || string.IsNullOrEmpty(Password)) return;

        try
        {
            IsBusy = true;
            var employee = await EmployeeHelper.LoginAsync(Pin, Password);
            // A null employee means the PIN/password pair was rejected. The message appears both
            // inline and as a popup.
            if (employee == null)
            {
                ErrorMessage = LanguageResource.PinPassIncorrect;
                HasError = true;
                PopupHelper.Show(LanguageResource.Ops, LanguageResource.PinPassIncorrect);
                return;
            }

            Settings.LoadEmployeeSettings(employee.EmployeeID);
            App.EmployeeInfo = employee;
            // Employees flagged with ChangePassword go to the change-password page instead of
            // home.
            await Shell.Current.GoToAsync(employee.ChangePassword ? "//ChangePasswordPage" : "//HomePage");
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
}
