/*
 * Signing of a time card, received as a navigation query. The typed name must equal the card's
 * full name before the signature is posted with location and app details. Afterwards the year's
 * cards are reloaded and the signed card is handed back to the previous page.
 */
using MiriRo.Models;

namespace MiriRo.ViewModels;

[QueryProperty(nameof(TimeCard), nameof(TimeCard))]
public partial class TimeCardSignViewModel : BaseViewModel
{
    [ObservableProperty]
    TimeCardModel _timeCard;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsComplete))]
    string _signName;

    [ObservableProperty]
    string _errorMessage;

    [ObservableProperty]
    bool _hasError;

    /// <summary>
    /// Only enables the command; whether the name matches is checked in Sign.
    /// </summary>
    public bool IsComplete => !string.IsNullOrWhiteSpace(SignName);

    [RelayCommand]
    async Task Sign()
    {
        if (IsBusy || TimeCard == null)
            return;

        // The comparison trims both sides and ignores case, so "  ab cd " matches "AB CD". A
        // missing name on the card matches only an empty entry.
        HasError = !string.Equals(SignName?.Trim(), TimeCard.FullName?.Trim(), StringComparison.OrdinalIgnoreCase);
        ErrorMessage = HasError ? LanguageResource.TimeCard_Sign_WrongName : "";
        if (HasError)
            return;

        try
        {
            IsBusy = true;
            // The location is read only after the name check passes, and its values are sent as
            // they are.
            var geo = await GeolocationHelper.GetGeolocationAsync();
            var result = await TimecardController.PostSignTimeCard(new SignTimeCardModel
            {
                PayrollAttendanceID = TimeCard.PayrollAttendanceID,
                SignatureText = SignName.Trim(),
                UserAgent = AppConfig.AppVersionFull(),
                EmployeeID = TimeCard.EmployeeID,
                CompanyID = Settings.CompanyID,
                Latitude = geo.Latitude,
                Longitude = geo.Longitude,
                Accuracy = geo.Accuracy
            });

            if (!result.IsSuccess)
            {
                (ErrorMessage, HasError) = (result.ErrorMessage, true);
                return;
            }

            // The year's cards are reloaded with refresh set, and the signed card is found by
            // PayrollAttendanceID. If it is missing, the card received earlier is returned
            // instead.
            var signed = (await TimecardController.GetYearTimeCard(true)).Find(t => t.PayrollAttendanceID == TimeCard.PayrollAttendanceID);
            // Passing "TimeCard" back sets it on TimeCardViewModel, whose change handler
            // recalculates ShowSign and reloads the days.
            await Shell.Current.GoToAsync("..", new Dictionary<string, object> { ["TimeCard"] = signed ?? TimeCard });
        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
        }
        finally
        {
            IsBusy = false;
        }
    }

    [RelayCommand]
    async Task Cancel() => await Shell.Current.GoToAsync("..");
}
