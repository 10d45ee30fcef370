/*
 * Picks the first screen from stored state: tutorial, activation, home or PIN. When online, it
 * refreshes employees, equipment, locales and allowance types before deciding. Every route goes
 * through GoToAsync, which navigates only while LoadingPage is the current page.
 */
namespace MiriRo.ViewModels;

public partial class LoadingViewModel : BaseViewModel
{
    /// <summary>
    /// Routes by stored state; routes nothing once another navigation took the screen (as after an
    /// activation, whose new AppShell opens here too).
    /// </summary>
    public async Task LoadData()
    {
        try
        {
            if (!Settings.TutorialDone)
            {
                await GoToAsync("//Tutorial1Page");
                return;
            }

            if (!ActivationHelper.IsActivated())
            {
                await GoToAsync("//ActivationPersonalDocumentPage");
                return;
            }

            // Offline, the refresh is skipped and routing uses the stored data; an exception from
            // any refresh call jumps to the catch and skips routing entirely.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                await EmployeeController.GetEmployees();
                await ActivationController.UpdateEquipmentAsync();
                await LocaleController.GetLocales();
                await AllowancesController.GetAllowanceTypesAsync();
            }

            // Staying connected also needs the stored employee to exist; otherwise the PIN screen
            // is used.
            if (Settings.StayConnected && App.Database.GetEmployee(Settings.EmployeeID) is { } employee)
            {
                Settings.LoadEmployeeSettings(employee.EmployeeID);
                App.EmployeeInfo = employee;
                await GoToAsync("//HomePage");
            }
            else if (Shell.Current?.CurrentPage is LoadingPage)
            {
                // Nobody is logged in on the PIN screen.
                Settings.LoadEmployeeSettings();
                await GoToAsync("//PinPage");
            }
        }
        catch (Exception ex)
        {
            ex.TrackError();
        }
    }

    static async Task GoToAsync(string route)
    {
        // Without this check, a late LoadData could pull the user off a page another navigation
        // already opened.
        if (Shell.Current?.CurrentPage is LoadingPage)
            await Shell.Current.GoToAsync(route);
    }
}
