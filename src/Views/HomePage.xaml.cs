/*
 * Binds the page to its view model. Each appearance subscribes the view model to events and then
 * loads data, and disappearing unsubscribes again, so the two calls come in pairs.
 */
using MiriRo.ViewModels;

namespace MiriRo.Views;

public partial class HomePage : ContentPage
{
    private readonly HomeViewModel _vm;

    public HomePage(HomeViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
        _vm = vm;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        _vm.SubscribeToEvents();
        await _vm.LoadDataAsync();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        _vm.UnsubscribeFromEvents();
    }
}
