/*
 * Backs a page for one time card day. Shell navigation fills TimeCard and TimeCardItem through the
 * query attributes. LoadData then fetches the employee's allowance requests for the item's
 * BaseDate into AllowanceRequests. The two commands navigate onward: one opens the attendance day
 * page for that date, and the other opens the selected allowance request.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MiriRo.Controllers;
using MiriRo.Helpers;
using MiriRo.Models;
using MiriRo.Resources.LanguageResource;

namespace MiriRo.ViewModels;

[QueryProperty(nameof(TimeCard), nameof(TimeCard))]
[QueryProperty(nameof(TimeCardItem), nameof(TimeCardItem))]
public partial class TimeCardItemViewModel : BaseViewModel
{

    [ObservableProperty]
    string _emptyView;

    [ObservableProperty]
    bool _isRefreshing;

    [ObservableProperty]
    List<AllowanceRequestModel> _allowanceRequests = [];

    [ObservableProperty]
    bool _hasAllowances;

    [ObservableProperty]
    AllowanceRequestModel? _selectedAllowanceRequest;

    [ObservableProperty]
    TimeCardModel? _timeCard;
    [ObservableProperty]
    TimeCardItemModel? _timeCardItem;

    public async Task LoadData()
    {
        try
        {
            // Errors from the fetch are reported to MonitorHelper and swallowed, so
            // AllowanceRequests keeps its previous list.
            await GetAllowanceRequestsAsync();
        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
        }
    }

    /// <summary>
    /// IsRefreshing guards against overlapping loads; it is cleared in finally, so a failed fetch
    /// does not block later loads.
    /// </summary>
    public async Task GetAllowanceRequestsAsync()
    {
        if (IsRefreshing)
        {
            return;
        }

        IsRefreshing = true;

        // The fetch runs in an awaited main-thread callback, so this method returns after the list
        // is filled and LoadData catches errors raised inside it.
        try
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                AllowanceRequests = await AllowancesController.GetEmployeeAllowances(Settings.EmployeeID, TimeCardItem!.BaseDate);
            });
        }
        finally
        {
            IsRefreshing = false;
        }
    }

    [RelayCommand]
    private async Task OpenDayDetailsAsync()
    {
        // When App.AttendancesCache holds nothing, a MessengerModel with DoRefresh set is sent
        // first; navigation goes ahead either way.
        if (App.AttendancesCache.Count == 0)
        {
            MessengerModel messenger = new()
            {
                DoRefresh = true
            };
            MessengerNotification(messenger);
        }

        // Only the date part is passed, so a BaseDate with a time of 14:30 arrives as 00:00 on the
        // same day.
        Dictionary<string, object> parameters = new()
        {
            ["BaseDate"] = TimeCardItem!.BaseDate.Date
        };

        await Shell.Current.GoToAsync(nameof(AttendanceDayPage), parameters);
    }

    [RelayCommand]
    private async Task OpenViewAllowanceAsync()
    {
        if (SelectedAllowanceRequest != null)
        {
            Dictionary<string, object> parameters = new()
            {
                ["AllowanceRequest"] = SelectedAllowanceRequest
            };

            await Shell.Current.GoToAsync(nameof(AllowanceViewPage), parameters);

            // Resetting the selection after navigation returns leaves nothing selected, so
            // choosing the same request again counts as a new selection.
            SelectedAllowanceRequest = null;
        }
    }
}
