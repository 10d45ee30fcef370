/*
 * Builds the page's XAML controls, then makes the supplied view model their binding source.
 */
using MiriRo.ViewModels;

namespace MiriRo.Views;

public partial class ChangePasswordPage : ContentPage
{
    public ChangePasswordPage(ChangePasswordViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }
}
