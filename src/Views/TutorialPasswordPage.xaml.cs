/*
 * Loads the XAML layout and, on Next click, navigates the Shell to Tutorial2Page.
 */
using MiriRo.Resources.LanguageResource;

namespace MiriRo.Views;

public partial class TutorialPasswordPage : ContentPage
{
	public TutorialPasswordPage()
	{
		InitializeComponent();
	}

    private async void Next_Clicked(object sender, EventArgs e)
    {
        // nameof passes the bare class name as the route string.
        await Shell.Current.GoToAsync(nameof(Tutorial2Page));
    }
}
