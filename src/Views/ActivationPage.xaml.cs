/*
 * Binds the activation page to its injected view model and shows a popup for each ShowPopupMessage
 * sent through the default weak messenger while the page is visible. The constructor builds the
 * handler once and registers it. OnDisappearing removes the registration and OnAppearing adds it
 * back. Next navigates to the Tutorial2Page route.
 */
using CommunityToolkit.Mvvm.Messaging;
using MiriRo.ViewModels;

namespace MiriRo.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ActivationPage : ContentPage
{
    /// <summary>
    /// Kept in a field so OnAppearing can register this same handler again.
    /// </summary>
    private readonly MessageHandler<object, ShowPopupMessage> _showPopup;

	public ActivationPage(ActivationViewModel vm)
	{
		InitializeComponent();
		this.BindingContext = vm;

        _showPopup = async (r, message) =>
        {
            // Messages may arrive off the UI thread, so the popup is then shown through the
            // dispatcher.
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
        };
        WeakReferenceMessenger.Default.Register(this, _showPopup);
    }

    private async void Next_Clicked(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("Tutorial2Page");
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // OnDisappearing removed the registration, so a page shown again registers anew.
        if (!WeakReferenceMessenger.Default.IsRegistered<ShowPopupMessage>(this))
            WeakReferenceMessenger.Default.Register(this, _showPopup);
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        // This stops popups while the page is hidden; OnAppearing registers again.
        WeakReferenceMessenger.Default.Unregister<ShowPopupMessage>(this);
    }
}
