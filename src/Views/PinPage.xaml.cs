/*
 * Page that binds to the view model it is given and asks it to load data each time the page
 * appears.
 */
using MiriRo.ViewModels;

namespace MiriRo.Views;

public partial class PinPage : ContentPage
{
    private readonly PinViewModel _vm;
    public PinPage(PinViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;

        _vm = vm;
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        

        // Queues LoadData on the page's dispatcher instead of calling it directly inside
        // OnAppearing.
        Dispatcher.Dispatch(() =>
        {
            
            _vm.LoadData();
            
        });

    }
}
