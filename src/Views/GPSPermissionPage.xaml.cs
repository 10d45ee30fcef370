using Microsoft.Maui.Controls.Xaml;
using MiriRo.Resources.LanguageResource;
using MiriRo.ViewModels;

namespace MiriRo.Views;

/// <summary>
/// Página de la ventana Solicitar acceso GPS.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class GPSPermissionPage
{
    /// <summary>
    /// View model is injected by the caller; the XAML compiled bindings expect
    /// GpsPermissionViewModel.
    /// </summary>
    public GPSPermissionPage(GpsPermissionViewModel vm)
    {
        InitializeComponent();
        // Set after InitializeComponent so the Next button binds to this view model's NextCommand.
        BindingContext = vm;
    }
}
