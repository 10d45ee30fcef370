/*
 * Sets the injected view model as the page's binding context.
 */
using MiriRo.ViewModels;

namespace MiriRo.Views;

public partial class ActivityPage : ContentPage
{
    public ActivityPage(ActivityViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }
}
