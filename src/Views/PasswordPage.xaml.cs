/*
 * Sets the injected view model as the page's binding context.
 */
using MiriRo.ViewModels;

namespace MiriRo.Views;

public partial class PasswordPage : ContentPage
{
    public PasswordPage(PasswordViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }
}
