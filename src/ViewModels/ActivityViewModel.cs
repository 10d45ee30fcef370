/*
 * Details of one activity, received as a navigation query. It shows whether the activity is the
 * one running now, and can start it or open the pause page.
 */
using MiriRo.Models;

namespace MiriRo.ViewModels;

[QueryProperty(nameof(Activity), nameof(Activity))]
public partial class ActivityViewModel : BaseViewModel
{
    [ObservableProperty]
    ActivityModel _activity;

    [ObservableProperty]
    bool _isRunning;

    /// <summary>
    /// IsRunning is true only when the employee's open log belongs to this activity; a null
    /// activity or no open log gives false.
    /// </summary>
    partial void OnActivityChanged(ActivityModel value) =>
        IsRunning = value != null && App.Database.GetActivitylogOpen(Settings.EmployeeID)?.ActivityID == value.ActivityID;

    [RelayCommand]
    async Task Start()
    {
        if (IsBusy || Activity == null) return;
        try
        {
            IsBusy = true;
            // Starting closes any log still open first; an exception here is not caught, but
            // IsBusy is still reset.
            await ActivityController.StartActivityAsync(Activity);
            PopupHelper.Show(LanguageResource.ActivityStarted, Activity.Title);
            await Shell.Current.GoToAsync("//HomePage");
        }
        finally
        {
            IsBusy = false;
        }
    }

    [RelayCommand]
    async Task Pause()
    {
        await Shell.Current.GoToAsync("ActivityPausePage");
    }
}
