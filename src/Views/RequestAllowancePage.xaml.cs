/*
 * Page bound to an injected view model; it sets a localized title and reloads the view model's
 * data each time it appears.
 */
using MiriRo.Resources.LanguageResource;
using MiriRo.ViewModels;

namespace MiriRo.Views;

public partial class RequestAllowancePage : ContentPage
{
    private readonly RequestAllowanceViewModel _vm;

    public RequestAllowancePage(RequestAllowanceViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;

        _vm = vm;

        Title = LanguageResource.RequestAllowanceTitle;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Queued through the dispatcher, so OnAppearing returns before loading finishes.
        Dispatcher.Dispatch(async () => await _vm.LoadDataAsync());
    }
}
