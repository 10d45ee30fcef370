/*
 * Sets the injected overtime requisition view model as the page's binding context.
 */
using MiriRo.ViewModels;

namespace MiriRo.Views;

public partial class OverTimeRequisitionPage : ContentPage
{
    public OverTimeRequisitionPage(OverTimeRequisitionViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }
}
