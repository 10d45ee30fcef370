namespace MiriRo.ViewModels;

public partial class StoragePermissionViewModel : BaseViewModel
{
    [RelayCommand]
    async Task Accept()
    {
        await PermissionsHelper.RequestStorageAsync();
        // The device's information (TutorialPhoneTitle/Description) is asked with the storage.
        await PermissionsHelper.RequestPhoneAsync();
        await Shell.Current.GoToAsync(nameof(CameraPermissionPage));
    }
}
