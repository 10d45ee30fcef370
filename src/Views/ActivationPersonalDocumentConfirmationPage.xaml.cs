/*
 * Shows a page bound to its injected view model, and has that view model load its data shortly
 * after each time the page appears.
 */
using MiriRo.ViewModels;

namespace MiriRo.Views;

public partial class ActivationPersonalDocumentConfirmationPage : ContentPage
{
    private readonly ActivationPersonalDocumentConfirmationViewModel _vm;

    public ActivationPersonalDocumentConfirmationPage(ActivationPersonalDocumentConfirmationViewModel vm)
    {
        InitializeComponent();
        
        BindingContext = vm;
               
        _vm = vm;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // The work is queued on the dispatcher and not awaited, so OnAppearing returns before the
        // 300 ms wait and LoadData run.
        _ = Dispatcher.Dispatch(async () =>
        {
            await Task.Delay(300);
            _vm.LoadData();
        });
    }
}
