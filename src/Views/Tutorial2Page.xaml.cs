/*
 * Page whose Next handler uses Shell navigation to open a different permission page depending on
 * the device platform.
 */
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using System;

namespace MiriRo.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class Tutorial2Page : ContentPage
{
    public Tutorial2Page()
    {
        InitializeComponent();
    }

    async void Next_Clicked(object sender, EventArgs e)
    {
        // On any platform other than Android or iOS neither branch runs, so tapping Next does
        // nothing.
        if (DeviceInfo.Platform == DevicePlatform.Android)
            await Shell.Current.GoToAsync(nameof(StoragePermissionPage));
        else if (DeviceInfo.Platform == DevicePlatform.iOS)
            await Shell.Current.GoToAsync(nameof(CameraPermissionPage));
    }
}
