/*
 * Sets a new password for the signed-in employee. It checks, in order, the connection, that the
 * two entries match, and the server update. Only when all three pass does it go home.
 */
namespace MiriRo.ViewModels;

public partial class ChangePasswordViewModel : BaseViewModel
{
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsComplete))]
    string _firstPassword = "";

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsComplete))]
    string _secondPassword = "";

    [ObservableProperty]
    string _errorMessage = "";

    [ObservableProperty]
    bool _hasError;

    /// <summary>
    /// Both fields must be non-empty; whether they match is checked only in ConfirmPassword.
    /// </summary>
    public bool IsComplete => !string.IsNullOrEmpty(FirstPassword) && !string.IsNullOrEmpty(SecondPassword);

    [RelayCommand]
    async Task ConfirmPassword()
    {
        if (IsBusy || !IsComplete) return;

        try
        {
            IsBusy = true;
            // The error flag is raised first, so every branch except success leaves an error
            // shown. An exception keeps the flag raised with the earlier message.
            HasError = true;
            // The connection is checked first because the password can only be changed on the
            // server.
            if (!await NetworkHelper.IsConnectedAsync())
                ErrorMessage = LanguageResource.PassNeedInternet;
            else if (FirstPassword != SecondPassword)
                ErrorMessage = LanguageResource.PassNotMatch;
            else if (!await EmployeeController.UpdatePassword(Settings.EmployeeID, FirstPassword))
                ErrorMessage = LanguageResource.TryAgainPass;
            else
            {
                HasError = false;
                await Shell.Current.GoToAsync("//HomePage");
            }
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
