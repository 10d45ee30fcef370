/*
 * Lists the current employee's activities. LoadDataAsync may download the activity table first,
 * then refills the collection from the local database. Refresh forces that download. Choosing an
 * item opens the activity page.
 */
using System.Collections.ObjectModel;
using MiriRo.Models;

namespace MiriRo.ViewModels;

public partial class ActivityListViewModel : BaseViewModel
{
    [ObservableProperty]
    bool _isRefreshing;

    [ObservableProperty]
    string _emptyView = "";

    [ObservableProperty]
    ActivityModel _selectedActivity;

    public ObservableCollection<ActivityModel> Activities { get; } = new();

    public async Task LoadDataAsync(bool force = false)
    {
        // Without force, the controller downloads at most once a day. The list is then read from
        // the local table, filtered by Settings.EmployeeID.
        await ActivityController.GetActivitiesAsync(force);
        Activities.Clear();
        foreach (var activity in App.Database.GetAllActivities(Settings.EmployeeID))
            Activities.Add(activity);
        // EmptyView carries the not-found text only when the filtered list is empty.
        EmptyView = Activities.Count == 0 ? LanguageResource.ActivityNotFound : "";
    }

    [RelayCommand]
    async Task Refresh()
    {
        IsRefreshing = true;
        try
        {
            // IsRefreshing is cleared in finally, so the refresh indicator stops even when loading
            // throws.
            await LoadDataAsync(true);
        }
        finally
        {
            IsRefreshing = false;
        }
    }

    [RelayCommand]
    async Task SelectionChanged()
    {
        if (SelectedActivity == null) return;
        var activity = SelectedActivity;
        // The selection is cleared before navigating, so choosing the same activity again raises a
        // new change; the null guard above ignores the clear.
        SelectedActivity = null;
        await Shell.Current.GoToAsync("ActivityPage", new Dictionary<string, object> { { "Activity", activity } });
    }
}
