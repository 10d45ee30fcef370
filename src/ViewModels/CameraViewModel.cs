/*
 * Runs the punch-in camera screen. LoadData parses the navigated time string into CurrentTime, and
 * a one-second timer keeps that time advancing. Once the photo file exists, ProcessPhotoAsync
 * registers attendance at that time with location and address, and shows the result in a popup.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using MiriRo.Helpers;
using MiriRo.Resources.LanguageResource;
using MiriRo.Services;

namespace MiriRo.ViewModels
{
    [QueryProperty(nameof(CurrentTimeString), nameof(CurrentTime))]
    public partial class CameraViewModel : BaseViewModel
    {
        private Timer _timer;

        [ObservableProperty]
        DateTime _currentTime = new DateTime();

        /// <summary>
        /// Filled from the navigation query key CurrentTime, and stays text until LoadData parses
        /// it.
        /// </summary>
        [ObservableProperty]
        string _currentTimeString;

        [ObservableProperty]
        bool _processingPhoto;

        [ObservableProperty]
        string _weekDay = "";

        public CameraViewModel()
        {
            // With a due time of 0 and a period of 1000 ms, the first tick fires at once and then
            // every second from construction, so ticks can advance the default DateTime before
            // LoadData runs.
            _timer = new Timer(UpdateClock, null, 0, 1000);
        }

        public void LoadData()
        {
            ProcessingPhoto = true;

            // If parsing fails, CurrentTime and WeekDay keep their earlier values; WeekDay is the
            // full weekday name in App.ActualCulture.
            if (DateTime.TryParse(CurrentTimeString, out var parsedTime))
            {
                CurrentTime = parsedTime;
                WeekDay = CurrentTime.ToString("dddd", App.ActualCulture);
            }

            ProcessingPhoto = false;
        }

        private void UpdateClock(object state)
        {
            // Counts forward from the navigated time instead of reading the device clock, so the
            // punch time follows that value. The tick comes on a pool thread and is posted to the
            // main thread, where LoadData sets the navigated time, so it cannot overwrite it.
            MainThread.BeginInvokeOnMainThread(() => CurrentTime = CurrentTime.AddSeconds(1));
        }

        [RelayCommand]
        async Task Cancel()
        {
            IsBusy = false;
            await Shell.Current.GoToAsync($"//HomePage");
        }

        public async Task<bool> ProcessPhotoAsync()
        {
            // Returns false at once if a submission is already in progress.
            if (IsBusy)
                return false;

            try
            {
                IsBusy = true;

                // The photo must already exist at the path built from the employee ID and sync
                // GUID; without it the user sees a popup and nothing is sent.
                if (!FilesHelper.FileExists(CameraHelper.GetPhotoFilePath(Settings.EmployeeID, Settings.SyncGUID, false)))
                {
                    PopupHelper.Show(LanguageResource.RequiredPhoto, LanguageResource.RequiredPhotoPunchIn);
                    IsBusy = false;
                    return false;
                }

                var geolocation = await GeolocationHelper.GetGeolocationAsync();
                var address = await GeolocationHelper.FillAddressAsync(geolocation);
                var result = await AttendanceHelper.RegisterAttendanceAsync(Settings.EmployeeID, geolocation, address, CurrentTime);

                if (!result.IsSuccess)
                {
                    PopupHelper.Show(result.ErrorTitle, result.ErrorMessage);
                    return false;
                }

                // EventDateTime is read with .Value, so a null value throws and the catch returns
                // false; "t" is the current culture's short time pattern.
                string time = result.Value.EventDateTime.Value.ToString("t");
                string day = FunctionsHelper.ConvertShortDateToString(result.Value.EventDateTime.Value);

                var employee = App.Database.GetEmployee(Settings.EmployeeID);
                PopupHelper.ShowAttendanceSuccess(EmployeeHelper.AvatarURL(employee), employee.FullName, day, time);

                return true;
            }
            catch (Exception ex)
            {
                // Any failure, such as a location or database error, is logged and returns false
                // without a popup.
                MonitorHelper.TrackError(ex);
                return false;
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
