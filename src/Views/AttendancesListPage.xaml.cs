/*
 * Binds the page to its view model and sets a localized title. Each appearance queues the view
 * model's asynchronous load on the page's dispatcher instead of awaiting it inside OnAppearing.
 */
using MiriRo.Resources.LanguageResource;
using MiriRo.ViewModels;

namespace MiriRo.Views;

public partial class AttendancesListPage : ContentPage
{
    private readonly AttendancesListViewModel _vm;

    public AttendancesListPage(AttendancesListViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
        _vm = vm;
        Title = LanguageResource.YourAttendances;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        Dispatcher.Dispatch(async () => await _vm.LoadDataAsync());
    }
}
