/*
 * Builds the page from its XAML and binds it to the injected view model, also kept in a field.
 */
namespace MiriRo.Views;

using MiriRo.ViewModels;

public partial class TimeCardSignPage : ContentPage
{
    private readonly TimeCardSignViewModel _vm;

    public TimeCardSignPage(TimeCardSignViewModel vm)
    {
        InitializeComponent();
        // Set after InitializeComponent, so the XAML-created elements inherit this context.
        BindingContext = vm;
        _vm = vm;
    }
}
