/*
 * Barcode punch screen state: the clock time taken once at creation, a scanning flag and kiosk
 * mode. Its commands request GPS and navigate to the PIN, home and attendance request pages.
 */
namespace MiriRo.ViewModels;

public partial class BarcodeViewModel : BaseViewModel
{
    [ObservableProperty]
    DateTime _dateTime = TimeCheckHelper.DateTimeNow();

    [ObservableProperty]
    bool _isScanning;

    /// <summary>
    /// Kiosk mode is the opposite of StayConnected, read once when the view model is built.
    /// </summary>
    [ObservableProperty]
    bool _isKiosk = !Settings.StayConnected;

    [RelayCommand]
    async Task GPS()
    {
        await GeolocationHelper.GetGeolocationAsync();
    }

    [RelayCommand]
    async Task Pin()
    {
        // Scanning is stopped before leaving for the PIN page.
        IsScanning = false;
        await Shell.Current.GoToAsync("//PinPage");
    }

    [RelayCommand]
    void Confirm() => IsScanning = true;

    [RelayCommand]
    async Task Home()
    {
        await Shell.Current.GoToAsync("//HomePage");
    }

    [RelayCommand]
    async Task Forgot()
    {
        await Shell.Current.GoToAsync("AttendanceRequestPage");
    }
}
