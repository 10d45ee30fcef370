/*
 * Switches the app to the light theme, binds the page to its view model, and after each navigation
 * to the page queues a delayed call to the view model's data load.
 */
using MiriRo.ViewModels;

namespace MiriRo.Views;

public partial class LoadingPage
{
	private readonly LoadingViewModel _vm;

	public LoadingPage(LoadingViewModel vm)
	{
        if (Application.Current != null)
        {
            Application.Current.UserAppTheme = AppTheme.Light;
        }

        InitializeComponent();
		BindingContext = vm;
		_vm = vm;
    }

	protected override void OnNavigatedTo(NavigatedToEventArgs args)
	{
		base.OnNavigatedTo(args);
		// The work is queued on the dispatcher, so OnNavigatedTo returns before the 300 ms wait
		// and the load begin.
		Dispatcher.Dispatch(async () =>
		{
            await Task.Delay(300);
            await _vm.LoadData();

        });
    }
}
