/*
 * Shows a page whose XAML bindings read from the supplied storage permission view model.
 */
namespace MiriRo.Views;

public partial class StoragePermissionPage : ContentPage
{
	public StoragePermissionPage(ViewModels.StoragePermissionViewModel vm)
	{
		InitializeComponent();
		this.BindingContext = vm;
	}
}
