/*
 * Page code-behind that builds its XAML layout and binds it to the view model passed in.
 */
using MiriRo.ViewModels;
using MiriRo.Models;
using MiriRo.Resources.LanguageResource;

namespace MiriRo.Views;

public partial class AllowanceViewPage : ContentPage
{
	public AllowanceViewPage(AllowanceViewViewModel vm)
	{
		InitializeComponent();
		// Bindings declared in the XAML resolve against this view model.
		BindingContext = vm;
	}
}
