/*
 * Activation by the two codes. On success it forces an employee download, marks the device as not
 * staying connected and restarts the shell at the PIN page. It also links to activation by
 * personal document.
 */
using MiriRo.Models;

namespace MiriRo.ViewModels;

public partial class ActivationViewModel : BaseViewModel
{
    [ObservableProperty]
    ActivationModel _activation = new();

    [RelayCommand]
    async Task Activate()
    {
        if (IsBusy) return;

        try
        {
            IsBusy = true;
            // The codes bound to the Activation model are passed on; the controller trims them and
            // adds the serial number.
            var activation = await ActivationController.Activate(Activation.AppCode1, Activation.AppCode2);
            if (activation.HasError)
            {
                ShowPopup(LanguageResource.Ops, activation.Error);
                return;
            }

            // The employee list is downloaded before the restart, so the PIN page can find
            // employees by their PIN.
            await EmployeeController.GetEmployees(true);
            // A kiosk is shared: nobody stays connected on it.
            Settings.StayConnected = false;
            await ActivationHelper.RestartShellAsync("//PinPage");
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
    async Task OpenPersonalDocumentActivation()
    {
        await Shell.Current.GoToAsync("//ActivationPersonalDocumentPage");
    }
}
