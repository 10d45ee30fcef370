/*
 * Binds the page to its view model and awaits the view model's data load whenever the page
 * appears.
 */
using MiriRo.ViewModels;

namespace MiriRo.Views;

public partial class ConfigPage : ContentPage
{
    private readonly ConfigViewModel _vm;

    public ConfigPage(ConfigViewModel vm)
    {
        InitializeComponent();
        BindingContext = _vm = vm;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await _vm.LoadData();
    }
}
