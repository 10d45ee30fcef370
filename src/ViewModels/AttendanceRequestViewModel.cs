/*
 * Backs the page for submitting a manual attendance entry for the day passed in as the "BaseDate"
 * navigation query parameter. LoadData sets the allowed date window (the last 30 days up to now),
 * whether editing is allowed, the optional next-day flag and the three reason choices. AddRequest
 * checks the reason, the typed time and that the time is not in the future. It then reads the
 * device location and posts an attendance record pending approval. On success it tells other
 * listeners to refresh and navigates back, and its finally block restores IsBusy and AllowEdit.
 */
using System.Collections.ObjectModel;
using MiriRo.Enum;
using MiriRo.Helpers;
using MiriRo.Models;
using MiriRo.Resources.LanguageResource;
using MiriRo.Services;

namespace MiriRo.ViewModels;

[QueryProperty(nameof(BaseDate), nameof(BaseDate))]
public partial class AttendanceRequestViewModel : BaseViewModel
{
    /// <summary>
    /// Set from the "BaseDate" query parameter, so navigation must supply it before LoadData runs,
    /// because ShowDawn and DawnText are derived from it.
    /// </summary>
    [ObservableProperty]
    private DateTime _baseDate;
    /// <summary>
    /// When true, the typed time counts as the day after BaseDate: with a base day of the 10th and
    /// 02:00 typed, the event is 02:00 on the 11th.
    /// </summary>
    [ObservableProperty]
    private bool _isDawn;
    [ObservableProperty]
    private bool _showDawn;
    [ObservableProperty]
    private string _dawnText;
    [ObservableProperty]
    private string _workerReason = string.Empty;
    [ObservableProperty]
    private DateTime _maxDate;
    [ObservableProperty]
    private DateTime _minDate;
    [ObservableProperty]
    private string _timeText = string.Empty;
    [ObservableProperty]
    private bool _allowEdit;
    /// <summary>
    /// Uses a hand-written property instead of [ObservableProperty] so that ShowReason is updated
    /// whenever the selection changes.
    /// </summary>
    private AttendanceRequestReasonModel _selectedReason;
    [ObservableProperty]
    private bool _showReason;
    public AttendanceRequestReasonModel SelectedReason
    {
        get => _selectedReason;
        set
        {
            // Notifies only on a real change; a null selection makes ShowReason false.
            if (SelectedReason != value)
            {
                _selectedReason = value;
                // ReasonID 3 is the free-text choice, the only one that needs WorkerReason to be
                // shown and filled in.
                ShowReason = SelectedReason?.ReasonID == 3;
                OnPropertyChanged();
            }
        }
    }
    public ObservableCollection<AttendanceRequestReasonModel> RequestReason { get; set; } = [];

    /// <summary>
    /// LoadReason appends without clearing, so calling LoadData twice lists each reason twice.
    /// </summary>
    public void LoadData()
    {
        MaxDate = DateTime.Now;
        MinDate = MaxDate.AddDays(-30);
        AllowEdit = Settings.AllowManualAttendance;

        // The next-day option is hidden when BaseDate is today, because the day after would still
        // be in the future.
        ShowDawn = DateTime.Now.Date != BaseDate.Date;
        // For a BaseDate of 10/03 the flag text is formatted with "11/03".
        DawnText = string.Format(LanguageResource.AttendanceDawnFlag, BaseDate.AddDays(1).ToString("dd/MM"));

        LoadReason();  
    }
    private void LoadReason()
    {
        RequestReason.Add(new()
        {
            ReasonID = 1,
            Reason = LanguageResource.RequestAttendanceReason1
        });
        RequestReason.Add(new()
        {
            ReasonID = 2,
            Reason = LanguageResource.RequestAttendanceReason2
        });
        RequestReason.Add(new()
        {
            ReasonID = 3,
            Reason = LanguageResource.RequestAttendanceReason3
        });
    }

    [RelayCommand]
    public async Task AddRequest()
    {
        // Prevents a second submission while one is still running.
        if (IsBusy)
            return;

        try
        {
            if (SelectedReason == null)
            {
                PopupHelper.Show(LanguageResource.RequestAttendanceReason, LanguageResource.RequestAttendanceReasonEmpty);
                return;
            }

            string reason = SelectedReason.Reason;
            if (SelectedReason.ReasonID == 3)
            {
                reason = WorkerReason;

                // Free text must have at least 10 characters; the null check comes first so Length
                // is never read on null.
                if (WorkerReason == null || WorkerReason.Length < 10)
                {
                    PopupHelper.Show(LanguageResource.RequestAttendanceReason, LanguageResource.RequestAttendanceReasonMinLength);
                    return;
                }
            }

            // A null result means TimeText could not be read as a time.
            TimeSpan? time = FunctionsHelper.GetTimeFromString(TimeText);
            if (time == null)
            {
                PopupHelper.Show(LanguageResource.RequestAttendanceTime, LanguageResource.RequestAttendanceTimeEmpty);
                return;
            }
            DateTime baseDate = BaseDate;
            if (IsDawn)
            {
                baseDate = BaseDate.AddDays(1);
            }

            // Date drops any time part of baseDate before the typed time is added, so 02:30 typed
            // always gives 02:30 on the chosen day.
            DateTime eventDateTime = baseDate.Date + time.Value;
            // A future moment is rejected, and the message shows the computed time as HH:mm.
            if (eventDateTime > TimeCheckHelper.DateTimeNow())
            {
                PopupHelper.Show(LanguageResource.RequestAttendanceTime, $"{LanguageResource.RequestAttendanceTimeFuture1}.\n{LanguageResource.RequestAttendanceTimeFuture2} {eventDateTime:HH:mm}.");
                return ;
            }

            IsBusy = true;
            // Editing is locked during the location lookup and the post; the finally block gives it
            // back as the setting allows, even after the early return on failure.
            AllowEdit = false;

            // The location is read before the post, and its latitude, longitude and accuracy are
            // copied into the record.
            GeolocationModel geo = await GeolocationHelper.GetGeolocationAsync();
            // BaseDate is sent as the original day even when IsDawn moved the event to the next
            // day. Each submission gets a fresh SyncGUID.
            ResultService result = await RestService.PostAsync(new AttendanceModel()
            {
                EmployeeID = Settings.EmployeeID,
                BaseDate = BaseDate.Date,
                EventDateTime = eventDateTime,
                ApproveStatusID = (int)ApproveStatus.Pending,
                SyncGUID = Guid.NewGuid().ToString(),
                TimeZone = AttendanceHelper.GetTimeZoneOffset(),
                WorkerReason = reason,
                Latitude = geo.Latitude,
                Longitude = geo.Longitude,
                Accuracy = geo.Accuracy,
            }, AppConfig.URIRegisterAttendanceV2, true);

            if (!result.IsSuccess)
            {
                SnackbarHelper.Show(result.ErrorMessage, true, 5);
                return;
            }

            SnackbarHelper.Show(LanguageResource.RequestAttendanceConfirmation, false, 5);

            // Tells other listeners to reload, then pops this page with animation.
            BaseViewModel.MessengerNotification(new() { DoRefresh = true });
            await Shell.Current.GoToAsync("..", true);
            return;
        }
        catch (Exception ex)
        {
            // The exception message is shown to the user, and the finally block still unlocks the
            // page.
            PopupHelper.Show("Erro inesperado", ex.Message);
            return;
        }
        finally
        {
            IsBusy = false;
            AllowEdit = Settings.AllowManualAttendance;
        }
    }

    /// <summary>
    /// Goes back without saving anything.
    /// </summary>
    [RelayCommand]
    public static async Task Cancel()
        => await Shell.Current.GoToAsync("..");
}
