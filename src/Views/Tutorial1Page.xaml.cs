/*
 * Tutorial page that shows the app version label whenever it appears and moves on to the second
 * tutorial page on click.
 */
using MiriRo.Helpers;

namespace MiriRo.Views;
public partial class Tutorial1Page : ContentPage
{

    public Tutorial1Page()
		{
			InitializeComponent();

    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Queues the label update on the page's dispatcher, the UI thread.
        this.Dispatcher.Dispatch(() =>
        {
            appVersion.Text = "Versão " + AppConfig.AppVersion;
        });
    }

    private async void Next_Clicked(object sender, EventArgs e)
    {
        // Uses the type name as the Shell route string.
        await Shell.Current.GoToAsync(nameof(Tutorial2Page));
    }
}
