namespace MiriRo.ViewModels;

public partial class GpsPermissionViewModel : BaseViewModel
{
    /// <summary>The last step: the loading page routes on to the activation.</summary>
    [RelayCommand]
    async Task Next()
    {
        await PermissionsHelper.RequestLocationAsync();
        Settings.TutorialDone = true;
        await Shell.Current.GoToAsync("//LoadingPage");
    }
}
