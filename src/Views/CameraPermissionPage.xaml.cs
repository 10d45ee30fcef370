/*
 * Loads the page's XAML layout, then binds it to the given view model.
 */
using MiriRo.ViewModels;

namespace MiriRo.Views;

public partial class CameraPermissionPage
{
	public CameraPermissionPage(CameraPermissionViewModel vm)
	{
		InitializeComponent();
		BindingContext = vm;
	}
}
