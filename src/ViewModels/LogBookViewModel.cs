/*
 * Saves the day's log book text. It rejects text too short after trimming, fetches the employee's
 * record for today, replaces its text and posts it, then shows a confirmation and goes back.
 */
using MiriRo.Resources.LanguageResource;

namespace MiriRo.ViewModels;

public partial class LogBookViewModel : BaseViewModel
{
    [ObservableProperty]
    private string _logBookOBS = "";

    [RelayCommand]
    public static async Task Back()
        => await Shell.Current.GoToAsync("..");

    [RelayCommand]
    public async Task Include()
    {
        if (IsBusy)
            return;

        // Length is measured after trimming, so "  abc  " counts 3 and is refused. The text posted
        // later is the untrimmed value.
        if ((LogBookOBS ?? "").Trim().Length < 10)
        {
            PopupHelper.Show(LanguageResource.DailyLogBook, LanguageResource.LogBookMinCharacter);
            return;
        }

        try
        {
            IsBusy = true;

            // Today's date comes from TimeCheckHelper.DateTimeNow rather than the device clock,
            // and only its date part is used.
            var logBook = await LogBookController.GetLogBook(Settings.EmployeeID, TimeCheckHelper.DateTimeNow().Date);
            logBook.LogBook = LogBookOBS;
            var result = await LogBookController.PostLogBook(logBook);

            // Server errors are shown in a popup and the page stays open. Exceptions are not
            // caught here, but IsBusy is reset.
            if (!result.IsSuccess)
            {
                PopupHelper.Show(LanguageResource.DailyLogBook, result.ErrorMessage);
                return;
            }

            SnackbarHelper.Show(LanguageResource.LogBookSaved);
            await Shell.Current.GoToAsync("..");
        }
        finally
        {
            IsBusy = false;
        }
    }
}
