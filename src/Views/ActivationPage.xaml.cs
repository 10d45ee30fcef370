using CommunityToolkit.Mvvm.Messaging;
using MiriRo.ViewModels;

namespace MiriRo.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ActivationPage : ContentPage
{
	public ActivationPage(ActivationViewModel vm)
	{
		InitializeComponent();
		this.BindingContext = vm;

        WeakReferenceMessenger.Default.Register<ShowPopupMessage>(this, async (r, message) =>
        {
            // Messages can be sent from a background thread, and the popup must be built and shown
            // on the UI thread.
            if (this.Dispatcher.IsDispatchRequired)
            {
                this.Dispatcher.Dispatch(async () =>
                {
                    await new PopUpPage(message.Title, message.Content).ShowAsync();
                });
            }
            else
            {
                await new PopUpPage(message.Title, message.Content).ShowAsync();
            }
        });
    }

    private async void Next_Clicked(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("Tutorial2Page");
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        // This stops popups while the page is hidden. Registration happens only in the
        // constructor, so a reused instance gets no messages after this.
        WeakReferenceMessenger.Default.Unregister<ShowPopupMessage>(this);
    }
}
