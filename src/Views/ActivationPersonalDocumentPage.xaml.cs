/*
 * Binds the page's XAML to the view model it receives through its constructor.
 */
using MiriRo.ViewModels;

namespace MiriRo.Views;

public partial class ActivationPersonalDocumentPage : ContentPage
{
    public ActivationPersonalDocumentPage(ActivationPersonalDocumentViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }
}
