using MiriRo.Models;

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
        if (IsBusy || string.IsNullOrWhiteSpace(PersonalDocument)) return;

        try
        {
            IsBusy = true;
            ErrorVisible = false;
            // Only the digits: "123.456.789-09" is "12345678909".
            var document = new string(PersonalDocument.Where(char.IsLetterOrDigit).ToArray());
            var employee = await EmployeeController.GetEmployeeByPersonalDocument(document);
            if (employee.EmployeeID == 0)
            {
                ErrorMessage = $"{LanguageResource.NotFound}: {PersonalDocument}";
                ErrorVisible = true;
                return;
            }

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
