/*
 * Asks for overtime approval for the last overtime, received as a navigation query. The employee,
 * base date and overtime amount come from that value, and the reason is typed. Success shows a
 * popup and goes back.
 */
using MiriRo.Models;

namespace MiriRo.ViewModels;

[QueryProperty(nameof(LastOvertime), nameof(LastOvertime))]
public partial class OverTimeRequisitionViewModel : BaseViewModel
{
    [ObservableProperty]
    LastOvertimeModel _lastOvertime;

    [ObservableProperty]
    string _workerReason;

    [RelayCommand]
    async Task Send()
    {
        // Without an overtime or its BaseDate nothing is sent, which also makes the .Value read
        // below safe.
        if (IsBusy || LastOvertime?.BaseDate == null) return;
        try
        {
            IsBusy = true;
            var result = await OvertimeController.PostAsync(new OvertimeRequisitionModel
            {
                EmployeeID = Settings.EmployeeID,
                BaseDate = LastOvertime.BaseDate.Value,
                OvertimeRequested = LastOvertime.OverTime,
                WorkerReason = WorkerReason
            });
            // On failure the server's message is shown and the page stays open.
            if (!result.IsSuccess)
            {
                PopupHelper.Show(LanguageResource.Error, result.ErrorMessage);
                return;
            }
            PopupHelper.Show(LanguageResource.Success, LanguageResource.OvertimeJustification);
            await Shell.Current.GoToAsync("..");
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
}
