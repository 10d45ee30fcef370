/*
 * Loads the employee's compensatory-time events starting at the navigated CompTime and sets the
 * empty-view text to loading, no internet or no records. Setting CompTime starts a background
 * load, and Refresh reloads with the refresh flag. IsRefreshing keeps a second load from starting
 * while one is running.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using MiriRo.Controllers;
using MiriRo.Helpers;
using MiriRo.Models;
using MiriRo.Resources.LanguageResource;

namespace MiriRo.ViewModels
{
    [QueryProperty(nameof(CompTime), "CompTime")]
    public partial class ComptimeEventsViewModel : BaseViewModel
    {
        [ObservableProperty]
        bool _isRefreshing;

        [ObservableProperty]
        List<CompTimeEventModel> _compTimeEvents = new List<CompTimeEventModel>();

        [ObservableProperty]
        CompTimeModel _compTime = new CompTimeModel { HasCompTime = false };

        [ObservableProperty]
        string _emptyView = "";

        partial void OnCompTimeChanged(CompTimeModel value)
        {
            // Fire-and-forget on a pool thread; GetCompTimeEventsAsync catches its own exceptions,
            // so none escape here.
            Task.Run(async () => await GetCompTimeEventsAsync());
        }

        [RelayCommand]
        public async Task Refresh()
        {
            await GetCompTimeEventsAsync(true);
        }

        public async Task GetCompTimeEventsAsync(bool isRefresh = false)
        {
            if (ActivationHelper.IsDemo())
            {
                EmptyView = "Ambiente de demonstração não possui banco de horas";
                IsRefreshing = false;
                // This branch returns before the try, so IsRefreshing is cleared here instead of
                // by the finally block.
                return;
            }

            if (IsRefreshing)
            {
                return;
            }

            try
            {

                // Text changes are posted to the main thread because this method may run on a pool
                // thread when it is started from OnCompTimeChanged.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    EmptyView = LanguageResource.Loading;
                });

                IsRefreshing = true;

                var timeEvents = await CompTimeController.GetCompTimeEvents(Settings.EmployeeID, CompTime.StartDate, isRefresh, false);

                CompTimeEvents = timeEvents;

                bool noInternet = false;
                // Connectivity is checked only when no events came back, so an empty list while
                // offline shows the internet message instead of no records; when events exist,
                // EmptyView keeps the loading text.
                if (timeEvents.Count == 0 && !await NetworkHelper.IsConnectedAsync())
                {
                    noInternet = true;
                }

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    if (noInternet)
                    {
                        EmptyView = LanguageResource.MakeSureInternet;
                    }
                    else if (CompTimeEvents.Count == 0)
                    {
                        EmptyView = "Sem registros";
                    }
                });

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
    }
}
