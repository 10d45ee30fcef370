/*
 * Shows one day's attendance events and allowance requests for the current employee. BaseDate
 * arrives through the navigation query, and its change hook filters the app-wide
 * App.AttendancesCache down to that date. LoadData fills that cache only when it is empty, then
 * loads the day's allowance requests and sets whether manual attendance may be added. The view
 * model registers with the messenger so that a notification asking for a refresh reloads the
 * cache. Commands open the event, attendance request and allowance pages, passing BaseDate or the
 * selected item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using MiriRo.Controllers;
using MiriRo.Models;
using MiriRo.Services;
using MiriRo.Helpers;

namespace MiriRo.ViewModels
{
    [QueryProperty(name: nameof(BaseDate), queryId: nameof(BaseDate))]
    public partial class AttendanceDayViewModel : BaseViewModel, IRecipient<MessengerNotificationService>
    {

        [ObservableProperty]
        GroupedAttendanceModel groupedAttendance = new();

        [ObservableProperty]
        DateTime baseDate;

        [ObservableProperty]
        AttendanceModel selectedAttendance;

        [ObservableProperty]
        bool isRefreshing;

        [ObservableProperty]
        bool isLoadingAllowances;

        [ObservableProperty]
        bool showAllowances;

        [ObservableProperty]
        string emptyView = string.Empty;

        [ObservableProperty]
        bool enableAddAllowances;

        [ObservableProperty]
        bool enableAddAttendances;
        [ObservableProperty]
        AllowanceRequestModel selectedAllowanceRequest;
        [ObservableProperty]
        List<AllowanceRequestModel> allowanceRequests = new();
        public AttendanceDayViewModel()
        {
            // Registers for MessengerNotificationService messages, which are then delivered to
            // Receive.
            WeakReferenceMessenger.Default.Register(this);
        }


        public async Task LoadData()
        {
            // The cache is shared across the app, so it is reused when filled. In that case the
            // day's list comes from the filtering done when BaseDate was set.
            if (App.AttendancesCache.Count == 0)
                await Refresh();

            await GetAllowanceRequestsAsync();

            // The property is set on the main thread because the awaits above may resume on
            // another thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                EnableAddAttendances = Helpers.Settings.AllowManualAttendance == true;
            });

        }
        public async Task GetAllowanceRequestsAsync()
        {
            try
            {
                // The whole load runs inside a main-thread callback that is awaited, so this method
                // returns after the requests arrive and exceptions thrown inside the lambda reach
                // the catch below.
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    IsLoadingAllowances = true;
                    AllowanceRequests = await AllowancesController.GetEmployeeAllowances(Helpers.Settings.EmployeeID, BaseDate);
                    // The finally block also clears this flag when the controller call throws.
                    IsLoadingAllowances = false;

                    // The allowances section is hidden when no requests come back.
                    ShowAllowances = AllowanceRequests.Any();

                    var allowanceTypes = App.Database.GetAllowanceType();
                    // Adding an allowance is enabled only when the local database holds at least
                    // one allowance type.
                    EnableAddAllowances = allowanceTypes.Count > 0;
                });
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex);
            }
            finally
            {
                IsLoadingAllowances = false;
            }

        }

        void FilterAttendance()
        {
            // Matches on the calendar date only. Entries sort by EventDateTime, falling back to
            // DateDiscarded when it is null. For example, an event at 08:00 sorts after an entry
            // discarded at 07:30 that has no event time.
            var attendances = App.AttendancesCache
                .Where(a => a.BaseDate.Date == BaseDate.Date)
                .OrderBy(a => a.EventDateTime ?? a.DateDiscarded)
                .ToList();

            GroupedAttendance = new GroupedAttendanceModel { BaseDate = BaseDate, Events = attendances };
        }
        /// <summary>
        /// Rebuilds the grouped list from the current cache each time the date changes.
        /// </summary>
        partial void OnBaseDateChanged(DateTime value)
        {
            FilterAttendance();
        }

        [RelayCommand]
        async Task OpenEvent(object attendance)
        {
            // A null item is ignored.
            if (attendance == null)
                return;

            var parameters = new Dictionary<string, object>()
            {
                ["Attendance"] = attendance,
            };

            await Shell.Current.GoToAsync("AttendanceEventPage", parameters);
        }

        [RelayCommand]
        async Task AddTime()
        {
            var parameters = new Dictionary<string, object>()
            {
                ["BaseDate"] = BaseDate
            };
            await Shell.Current.GoToAsync("AttendanceRequestPage", parameters);
        }
        [RelayCommand]
        async Task AddAllowance()
        {
            var parameters = new Dictionary<string, object>()
            {
                ["BaseDate"] = BaseDate.Date
            };
            await Shell.Current.GoToAsync("RequestAllowancePage", parameters);
        }
        [RelayCommand]
        async Task OpenViewAllowanceAsync()
        {
            if (SelectedAllowanceRequest != null)
            {
                var parameters = new Dictionary<string, object>()
                {
                    ["AllowanceRequest"] = SelectedAllowanceRequest
                };

                await Shell.Current.GoToAsync("AllowanceViewPage", parameters);
                // The selection is cleared after navigating.
                SelectedAllowanceRequest = null;
            }
        }
        [RelayCommand]
        public async Task Refresh()
        {
            // A refresh that starts while another is running returns at once.
            if (IsRefreshing == true)
                return;

            try
            {
                IsRefreshing = true;
                // Replaces the whole shared cache with a fresh 31-day fetch, then filters it for
                // the current BaseDate.
                App.AttendancesCache = await AttendanceController.GetAttendances(employeeID: Settings.EmployeeID, days: 31, refreshCache: true);
                FilterAttendance();
            }
            catch (Exception ex)
            {
                // Errors are only tracked, so the previous cache and list stay in place.
                MonitorHelper.TrackError(ex);
            }
            finally
            {
                IsRefreshing = false;
            }
        }
        /// <summary>
        /// Only messages with DoRefresh set trigger a reload. Refresh catches its own exceptions,
        /// so this handler does not throw.
        /// </summary>
        public async void Receive(MessengerNotificationService message)
        {
            if (message.Value.DoRefresh == true)
                await Refresh();
        }

    }
}
