/*
 * Barcode page code-behind that runs its setup step at construction and again whenever the page
 * appears.
 */
using Microsoft.Maui.Controls.Xaml;
using MiriRo.ViewModels;

namespace MiriRo.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class BarcodePage : ContentPage
{
    /// <summary>
    /// Returns null when the binding context is not a BarcodeViewModel.
    /// </summary>
    private BarcodeViewModel ViewModel => BindingContext as BarcodeViewModel;

    public BarcodePage()
    {
        InitializeComponent();

        BindingContext = ViewModel;

        Setup();
    }

    protected override void OnAppearing()
    {
        Setup();

        base.OnAppearing();
    }

    private void Setup()
    {
        NewOverlay();
    }

    private void NewOverlay()
    {

    }
}
