/*
 * Binds the page to its injected view model and sets a localized title. Each time the page
 * appears, it asks the view model to load its data.
 */
using MiriRo.Resources.LanguageResource;
using MiriRo.ViewModels;

namespace MiriRo.Views;

public partial class AttendanceRequestPage : ContentPage
{
    private readonly AttendanceRequestViewModel _vm;

    public AttendanceRequestPage(AttendanceRequestViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
        _vm = vm;
        Title = LanguageResource.RequestAttendanceTitle;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        _vm.LoadData();
    }
}
