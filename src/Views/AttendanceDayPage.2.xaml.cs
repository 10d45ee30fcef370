using MiriRo.Models;
using MiriRo.Services;
using MiriRo.Services.API;
using MiriRo.Views.Allowances;
using Microsoft.Maui.Controls.Shapes;
using MiriRo.ViewModels;

namespace MiriRo.Views;

public partial class AttendanceDayPage : ContentPage
{
    /// <summary>
    /// The view model comes from the caller, so this page never creates its own view model.
    /// </summary>
    public AttendanceDayPage(AttendanceDayViewModel viewModel)
    {
        InitializeComponent();
        // Set after InitializeComponent so the XAML bindings resolve against this view model.
        BindingContext = viewModel;
    }
}
