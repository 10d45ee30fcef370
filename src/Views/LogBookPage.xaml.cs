/*
 * Builds the page's XAML layout and binds it to a new LogBookViewModel.
 */
using MiriRo.ViewModels;
namespace MiriRo.Views;
public partial class LogBookPage : ContentPage
{
    public LogBookPage()
    {
        InitializeComponent();
        // Each page instance gets its own view model.
        BindingContext = new LogBookViewModel();
    }
}
