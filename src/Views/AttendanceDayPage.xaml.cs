/*
 * Page whose injected view model serves as its binding context; each time the page appears, it
 * asks that view model to reload its data.
 */
using MiriRo.ViewModels;

namespace MiriRo.Views;

public partial class AttendanceDayPage : ContentPage
{
    private readonly AttendanceDayViewModel _vm;

    public AttendanceDayPage(AttendanceDayViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
        _vm = vm;
        Title = MiriRo.Resources.LanguageResource.LanguageResource.YourAttendances;
    }
    
    protected override void OnAppearing()
    {
        base.OnAppearing();

        // The load is queued on the dispatcher, so OnAppearing returns without waiting for it.
        Dispatcher.Dispatch(async () =>
        {
            await _vm.LoadData();
        });
    }
    
}
