/*
 * First step of activation by personal document. It looks up the employee for the typed document
 * and, if one is found, moves to the confirmation page with that employee. It also links to
 * activation by codes.
 */
namespace MiriRo.ViewModels;

public partial class ActivationPersonalDocumentViewModel : BaseViewModel
{
    [ObservableProperty]
    string _personalDocument = "";

    [ObservableProperty]
    string _errorMessage = "";

    [ObservableProperty]
    bool _errorVisible;

    [RelayCommand]
    async Task Search()
    {
        // A blank document, or a search already running, does nothing.
        if (IsBusy || string.IsNullOrWhiteSpace(PersonalDocument)) return;

        try
        {
            IsBusy = true;
            ErrorVisible = false;
            // The document passes through FunctionsHelper.OnlyNumbers before the lookup, while the
            // error message shows it as typed.
            var employee = await EmployeeController.GetEmployeeByPersonalDocument(FunctionsHelper.OnlyNumbers(PersonalDocument));
            // An EmployeeID of 0 is treated as no employee found.
            if (employee.EmployeeID == 0)
            {
                ErrorMessage = $"{LanguageResource.NotFound}: {PersonalDocument}";
                ErrorVisible = true;
                return;
            }

            // The key "Employee" matches the QueryProperty of the confirmation view model, which
            // reloads its data when it receives the employee.
            await Shell.Current.GoToAsync(nameof(ActivationPersonalDocumentConfirmationPage),
                new Dictionary<string, object> { ["Employee"] = employee });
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
    async Task OpenCodeActivation()
    {
        await Shell.Current.GoToAsync("//ActivationPage");
    }
}
