/*
 * Requests camera permission, then moves on to the GPS permission page without reading the result.
 */
namespace MiriRo.ViewModels;

public partial class CameraPermissionViewModel : BaseViewModel
{
    [RelayCommand]
    async Task Accept()
    {
        await PermissionsHelper.RequestCameraAsync();
        await Shell.Current.GoToAsync(nameof(GPSPermissionPage));
    }
}
