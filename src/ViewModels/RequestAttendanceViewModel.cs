/*
 * Backs a page where an employee asks for a manual attendance entry on one day. Navigation passes
 * in an ActualAttendance or a TimeCardItem, and LoadData must run after that. LoadData sets the
 * selectable date range, the fixed reasons and the day's attendances from the local database.
 * AddRequest checks the reason, the time and that the moment is not in the future. It then
 * registers a pending AttendanceModel with the device geolocation and navigates back.
 * IsBusyIndicator and AllowEdit are shared by LoadData, AddRequest and the page while a submission
 * runs.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using MiriRo.Controllers;
using MiriRo.DTOs;
using MiriRo.Enum;
using MiriRo.Helpers;
using MiriRo.Models;
using MiriRo.Resources.LanguageResource;

using MiriRo.Views;

namespace MiriRo.ViewModels;

[QueryProperty("ActualAttendance", "ActualAttendance")]
[QueryProperty("TimeCardItem", "TimeCardItem")]
public partial class RequestAttendanceViewModel : BaseViewModel
{
    [ObservableProperty]
    private ActualAttendanceModel _actualAttendance;

    [ObservableProperty]
    private TimeCardItemModel _timeCardItem;

    [ObservableProperty]
    private bool _baseDateChecked = true;

    [ObservableProperty]
    private DateTime _baseDate;

    [ObservableProperty]
    private DateTime _baseDatePlus;

    [ObservableProperty]
    private bool _baseDatePlusChecked;

    [ObservableProperty]
    private bool _openTimePicker;

    [ObservableProperty]
    private string _oddMessage = "";

    [ObservableProperty]
    private string _workerReason = "";

    private DateTime _dateSelected;

    /// <summary>
    /// Setting this also sets BaseDate to the same value and BaseDatePlus to one day later, so
    /// picking day D offers D and D+1.
    /// </summary>
    public DateTime DateSelected
    {
        get => _dateSelected;
        set
        {
            _dateSelected = value;
            BaseDate = value;
            BaseDatePlus = value.AddDays(1);
            OnPropertyChanged(nameof(DateSelected));
        }
    }

    [ObservableProperty]
    private DateTime _maxDate;

    [ObservableProperty]
    private DateTime _minDate;

    [ObservableProperty]
    private string _timeSelectedText;

    [ObservableProperty]
    private TimeSpan? _timeSelected;

    [ObservableProperty]
    private bool _allowEdit;

    private AttendanceRequestReasonModel _selectedReason;

    public AttendanceRequestReasonModel SelectedReason
    {
        get => _selectedReason;
        set
        {
            // Comparison goes through the getter, so assigning the same reference raises no change
            // notification.
            if (SelectedReason != value)
            {
                _selectedReason = value;
                // Only reason 3 shows the free-text field that AddRequest then requires.
                ShowReason = SelectedReason?.ReasonID == 3;
                OnPropertyChanged(nameof(SelectedReason));
            }
        }
    }

    public ObservableCollection<AttendanceRequestReasonModel> RequestReason { get; set; }
    public ObservableCollection<AttendanceModel> Attendances { get; set; }
    /// <summary>
    /// An alias over RequestReason's backing collection, so assigning either property replaces what
    /// both return.
    /// </summary>
    public ObservableCollection<AttendanceRequestReasonModel> Reasons { get => RequestReason; set => RequestReason = value; }
    public AttendanceType? Type { get; set; }
    public event Func<RequestAttendancePageParamsDTO, Task> SelectedRequestAttendanceRequest;

    [ObservableProperty]
    private bool _isBusyIndicator;

    [ObservableProperty]
    private bool _showReason;

    [ObservableProperty]
    private bool _showOdd;

    [ObservableProperty]
    private bool _showBaseDate;

    public RequestAttendanceViewModel()
    {
        // The prompt text stays until AcceptTimePicker replaces it with a formatted time.
        TimeSelectedText = LanguageResource.ClickHere;
        Attendances = [];
        RequestReason = [];
    }

    public void LoadData()
    {
        // One of the two navigation parameters is required. If both are set, the TimeCardItem
        // block runs second and overrides ShowOdd, DateSelected and ShowBaseDate, while OddMessage
        // keeps the value from the first block.
        if (ActualAttendance == null && TimeCardItem == null)
        {
            throw new InvalidNavigationException(nameof(ActualAttendance));
        }

        if (ActualAttendance != null)
        {
            ShowOdd = ActualAttendance.OpenAttendance;
            DateSelected = ActualAttendance.BaseDate;
            // True only when the recorded day is before today.
            ShowBaseDate = ActualAttendance.BaseDate.Date < DateTime.Now.Date;
            OddMessage = string.Format(
                LanguageResource.RequestAttendanceHasOdd,
                DateSelected.ToString("M", App.ActualCulture)
            );
        }

        if (TimeCardItem != null)
        {
            ShowOdd = false;
            DateSelected = TimeCardItem.BaseDate;
            ShowBaseDate = true;
        }

        MaxDate = DateTime.Now;
        // The range runs from 30 days before now up to now, including the current time of day.
        MinDate = MaxDate.AddDays(-30);

        AllowEdit = Settings.AllowManualAttendance;

        // Neither collection is cleared, so each call to LoadData appends the three reasons and
        // the day's attendances again.
        CreateReason();

        ListAttendances(DateSelected);
    }

    private void CreateReason()
    {
        RequestReason.Add(
            new AttendanceRequestReasonModel { ReasonID = 1, Reason = LanguageResource.RequestAttendanceReason1 }
        );
        RequestReason.Add(
            new AttendanceRequestReasonModel { ReasonID = 2, Reason = LanguageResource.RequestAttendanceReason2 }
        );
        RequestReason.Add(
            new AttendanceRequestReasonModel { ReasonID = 3, Reason = LanguageResource.RequestAttendanceReason3 }
        );
    }

    public void ListAttendances(DateTime basedate)
    {
        // Reads rows for the logged-in employee on the given day and appends them to the bound
        // collection.
        var attendances = App.Database.GetAttendances(Settings.EmployeeID, basedate);

        foreach (var attendance in attendances)
        {
            Attendances.Add(attendance);
        }
    }

    [RelayCommand]
    public async Task AddRequest()
    {
        // Stops a second tap from submitting again while one request is still in progress.
        if (IsBusyIndicator)
        {
            return;
        }

        try
        {
            if (SelectedReason == null)
            {
                ShowPopup(LanguageResource.RequestAttendanceReason, LanguageResource.RequestAttendanceReasonEmpty);
                return;
            }

            var reason = SelectedReason.Reason;

            if (SelectedReason.ReasonID == 3)
            {
                reason = WorkerReason;

                // The free-text reason needs at least 10 characters. For example, "late bus" (8
                // characters) is rejected.
                if (WorkerReason == null || WorkerReason.Length < 10)
                {
                    ShowPopup(
                        LanguageResource.RequestAttendanceReason,
                        LanguageResource.RequestAttendanceReasonMinLength
                    );
                    return;
                }
            }

            if (!TimeSelected.HasValue)
            {
                ShowPopup(LanguageResource.RequestAttendanceTime, LanguageResource.RequestAttendanceTimeEmpty);
                return;
            }

            var date = DateSelected.Date;

            // Moves the event to the following day. With day D and 01:30 picked, the event becomes
            // D+1 01:30, while BaseDate below stays D.
            if (BaseDatePlusChecked)
            {
                date = date.AddDays(1);
            }

            var eventDateTime = date.Add(TimeSelected.Value);

            // Rejects any moment after the helper's current time, for example 18:00 requested at
            // 17:45 on the same day.
            if (eventDateTime > TimeCheckHelper.DateTimeNow())
            {
                ShowPopup(
                    LanguageResource.RequestAttendanceTime,
                    $"{LanguageResource.RequestAttendanceTimeFuture1}.\n{LanguageResource.RequestAttendanceTimeFuture2} {eventDateTime:HH:mm}."
                );
                return;
            }

            // Set only after validation passes; the early returns above leave editing as the
            // setting allows.
            IsBusyIndicator = true;
            AllowEdit = false;

            var geolocation = await GeolocationHelper.GetGeolocationAsync();

            // BaseDate is always the selected day, even when eventDateTime was moved to the next
            // day.
            var attendance = new AttendanceModel
            {
                EmployeeID = Settings.EmployeeID,
                BaseDate = DateSelected.Date,
                EventDateTime = eventDateTime,
                ApproveStatusID = (int)ApproveStatus.Pending,
                SyncGUID = Guid.NewGuid().ToString(),
                WorkerReason = reason
            };

            // An empty AddressModel is passed along with the geolocation. A failed result stops
            // here with a popup and no navigation.
            if (!AttendanceController.RegistryAttendance(attendance, geolocation, new AddressModel()).IsSuccess)
            {
                ShowPopup(
                    "Erro inesperado",
                    "Por algum motivo sua requisição não foi completada.\nPor favor tente novamente."
                );
                return;
            }

            ShowPopup(LanguageResource.RequestAttendanceTitle, LanguageResource.RequestAttendanceConfirmation);

            // Navigates back to the previous page only after a successful registration.
            await Shell.Current.GoToAsync("..");
        }
        catch (Exception ex)
        {
            // Any exception, including from geolocation or the controller, is shown as its message
            // instead of propagating.
            ShowPopup("Erro inesperado", ex.Message);
        }
        finally
        {
            // Runs on every exit path, including failures and the validation returns, and gives
            // editing back only as far as Settings.AllowManualAttendance allows.
            IsBusyIndicator = false;
            AllowEdit = Settings.AllowManualAttendance;
        }
    }

    [RelayCommand]
    public static async Task Cancel()
    {
        // Goes back one page without saving anything.
        await Shell.Current.GoToAsync("..");
    }

    [RelayCommand]
    public void ShowTimePicker()
    {
        OpenTimePicker = true;
    }

    [RelayCommand]
    public void AcceptTimePicker()
    {
        OpenTimePicker = false;

        if (TimeSelected.HasValue)
            TimeSelectedText = TimeSelected.Value.ToString(@"hh\:mm");
    }

    [RelayCommand]
    public async Task JumpOdd()
    {
        // Stores the selected day in Settings.JumpOdd and then leaves the page through Cancel.
        Settings.JumpOdd = DateSelected;
        await Cancel();
    }
}
