/*
 * One time card: its days, each with that day's wage items, the option to sign while the signature
 * is pending, and navigation to a day's details or to signing. Every card received through the
 * query reloads the days. Refresh reloads them with the refresh flag set.
 */
using MiriRo.Enum;
using MiriRo.Models;

namespace MiriRo.ViewModels;

[QueryProperty(nameof(TimeCard), nameof(TimeCard))]
public partial class TimeCardViewModel : BaseViewModel
{
    [ObservableProperty]
    TimeCardModel _timeCard;

    [ObservableProperty]
    bool _showSign;

    [ObservableProperty]
    bool _isRefreshing;

    [ObservableProperty]
    List<TimeCardItemModel> _timeCardItems = [];

    [ObservableProperty]
    string _emptyView = "";

    [ObservableProperty]
    TimeCardItemModel _selectedTimeCardItem;

    [ObservableProperty]
    bool _detailVisible;

    // The page has no OnAppearing: each card handed over (also back from signing) loads its days.
    partial void OnTimeCardChanged(TimeCardModel value)
    {
        // Signing is offered only while the card's signature status is Pending; a null card hides
        // it.
        ShowSign = value?.EmployeeSignatureStatusID == (int)EmployeeSignatureStatus.Pending;
        // The load runs without being awaited; its exceptions are caught and tracked inside
        // GetTimeCardItemsAsync.
        _ = GetTimeCardItemsAsync();
    }

    [RelayCommand]
    async Task Refresh() => await GetTimeCardItemsAsync(true);

    public async Task GetTimeCardItemsAsync(bool isRefresh = false)
    {
        // A call made while a load is still running is dropped, including one started by a new
        // card.
        if (IsRefreshing || TimeCard == null)
            return;

        try
        {
            IsRefreshing = true;
            EmptyView = LanguageResource.Loading;

            // Days and wage items are fetched one after the other; isRefresh is passed to both
            // calls.
            var items = await TimecardController.GetTimeCardItems(TimeCard.PayrollAttendanceID, isRefresh);
            var wageItems = await TimecardController.GetWageItems(TimeCard.EmployeeID, TimeCard.FromDate, TimeCard.ToDate, isRefresh);
            // Each day keeps the wage items whose BaseDate falls on the same calendar date,
            // ignoring time of day.
            foreach (var item in items)
                item.WageItems = wageItems.Where(w => w.BaseDate.Date == item.BaseDate.Date).ToList();

            TimeCardItems = items;
            // The loading text is replaced by the not-found text only after a successful load;
            // after an exception it stays on loading.
            EmptyView = LanguageResource.TimeCardItemsNotFound;
        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
        }
        finally
        {
            IsRefreshing = false;
        }
    }

    [RelayCommand]
    async Task OpenDetails(TimeCardItemModel item)
    {
        // An item passed as the command parameter wins; otherwise the current selection is used.
        item ??= SelectedTimeCardItem;
        if (item == null)
            return;

        await Shell.Current.GoToAsync(nameof(TimeCardItemPage), new Dictionary<string, object>
        {
            ["TimeCard"] = TimeCard,
            ["TimeCardItem"] = item
        });

        // The selection is cleared after navigating, so the same day can be opened again.
        SelectedTimeCardItem = null;
    }

    [RelayCommand]
    async Task OpenSign() =>
        await Shell.Current.GoToAsync(nameof(TimeCardSignPage), new Dictionary<string, object> { ["TimeCard"] = TimeCard });
}
