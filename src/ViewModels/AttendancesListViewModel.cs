/*
 * Builds the attendance history as one entry per day, covering today and the 31 days before it,
 * newest first. Each day holds its events from App.AttendancesCache, which AttendanceController
 * fills. IsRefreshing serves as both the busy indicator and the re-entry guard, and EmptyView
 * carries the status text. Choosing a day opens AttendanceDayPage with that day's BaseDate and
 * then clears the selection.
 */
using MiriRo.Controllers;
using MiriRo.Helpers;
using MiriRo.Models;
using MiriRo.Resources.LanguageResource;

namespace MiriRo.ViewModels;

public partial class AttendancesListViewModel : BaseViewModel
{
    [ObservableProperty]
    private bool _isRefreshing = false;
    [ObservableProperty]
    private List<GroupedAttendanceModel> _groupedAttendances = [];
    [ObservableProperty]
    private GroupedAttendanceModel _selectedDate = null;
    [ObservableProperty]
    private string _emptyView = "";
    public async Task LoadDataAsync()
        => await GetAttendancesAsync();

    [RelayCommand]
    public async Task Refresh()
        => await GetAttendancesAsync(isRefresh: true);
    public async Task GetAttendancesAsync(bool isRefresh = false)
    {
        // When ActivationHelper.IsDemo() returns true, nothing is fetched and only the message is
        // shown.
        if (ActivationHelper.IsDemo())
        {
            EmptyView = "Ambiente de demonstração não possui dado do servidor da Contoso";

            IsRefreshing = false;
            return;
        }

        // A call made while a load is already running returns at once.
        if (IsRefreshing)
            return;

        try
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                EmptyView = LanguageResource.Loading; ;
            });

            IsRefreshing = true;

            // The fetched list replaces the app-wide cache; isRefresh is passed through to the
            // controller.
            App.AttendancesCache = await AttendanceController.GetAttendances(Settings.EmployeeID, 31, isRefresh);

            var today = DateTime.Now.Date;
            // The range count is (today - startDate).Days + 1 = 32, so today is included, and the
            // days are then ordered newest first.
            var startDate = today.AddDays(-31);
            var weekDays = Enumerable.Range(0, (today - startDate).Days + 1)
                .Select(offset => startDate.AddDays(offset))
                .OrderByDescending(date => date)
                .ToList();

            // Records are keyed by BaseDate. Within a day they are ordered by EventDateTime,
            // falling back to DateDiscarded when it is null.
            var groupedData = App.AttendancesCache
                .OrderByDescending(a => a.BaseDate)
                .GroupBy(a => a.BaseDate)
                .ToDictionary(
            g => g.Key,
            g => g.OrderBy(a => a.EventDateTime ?? a.DateDiscarded).ToList()
                );

            // A day with no records gets an empty Events list, so every day in the range still
            // appears.
            GroupedAttendances = weekDays
                .Select(date => new GroupedAttendanceModel
                {
                    BaseDate = date,
                    Events = groupedData.TryGetValue(date, out var attendances) ? attendances : []
                })
                .ToList();
        }
        catch (Exception ex)
        {
            // The error is reported and the failure text replaces the loading text; the finally
            // block still clears IsRefreshing.
            MonitorHelper.TrackError(ex, sentryLevel: Sentry.SentryLevel.Error);
            MainThread.BeginInvokeOnMainThread(() => EmptyView = LanguageResource.Failure);
        }
        finally
        {
            IsRefreshing = false;
        }
    }

    [RelayCommand]
    private async Task OpenDay()
    {
        if (SelectedDate != null)
        {
            Dictionary<string, object> parameters = new()
            {
                {  "BaseDate", SelectedDate.BaseDate } ,
            };
            await Shell.Current.GoToAsync("AttendanceDayPage", parameters);

            // Clearing the selection lets the same day be opened again.
            SelectedDate = null;
        }
    }
}
