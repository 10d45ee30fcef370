/*
 * Shows a tutorial step whose Next button uses Shell to go to the password tutorial page.
 */
namespace MiriRo.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TutorialPinPage : ContentPage
{
    public TutorialPinPage()
	{
		InitializeComponent();
	}

    private async void Next_Clicked(object sender, EventArgs e)
    {
        // A relative route, so the page is pushed onto the current Shell navigation stack.
        await Shell.Current.GoToAsync("TutorialPasswordPage");
    }
}
