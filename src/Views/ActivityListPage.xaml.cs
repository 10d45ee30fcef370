using MiriRo.ViewModels;
using MiriRo.Resources.LanguageResource;

namespace MiriRo.Views;

public partial class ActivityListPage : ContentPage
{
    private readonly ActivityListViewModel _vm;

    public ActivityListPage(ActivityListViewModel vm)
    {
        InitializeComponent(); // This is the source-generated method
        // The XAML bindings resolve against this view model.
        BindingContext = vm;
        _vm = vm;
        Title = LanguageResource.ActivityTitle;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Ensure data is loaded when the page appears.
        Dispatcher.Dispatch(async () =>
        {
            // Dispatching defers the load until after OnAppearing returns, so it runs on every
            // appearance without blocking the page from showing.
            await _vm.LoadDataAsync();
        });
    }
}
