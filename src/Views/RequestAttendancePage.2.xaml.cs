using Microsoft.Maui.Controls.Xaml;
using MiriRo.ViewModels;

namespace MiriRo.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class RequestAttendancePage : ContentPage
{
	public RequestAttendancePage(RequestAttendanceViewModel viewModel)
	{
		InitializeComponent();
        // Set after InitializeComponent so the XAML bindings resolve against this view model.
        BindingContext = viewModel;
    }
}
