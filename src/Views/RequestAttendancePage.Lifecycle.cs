/*
 * Binds the page to its view model and manages its popup subscription over the page lifecycle. The
 * constructor registers a ShowPopupMessage handler with the shared messenger. OnAppearing
 * re-registers it if missing and starts a delayed data load, and OnDisappearing unregisters it, so
 * a hidden page shows no popups.
 */
using CommunityToolkit.Mvvm.Messaging;
using MiriRo.ViewModels;

namespace MiriRo.Views
{
    public partial class RequestAttendancePage : ContentPage
    {
        private readonly RequestAttendanceViewModel _vm;
        /// <summary>
        /// Kept in a field so OnAppearing can register the same handler instance again.
        /// </summary>
        private readonly MessageHandler<object, ShowPopupMessage> _showPopup;

        public RequestAttendancePage(RequestAttendanceViewModel vm)
        {
            InitializeComponent();
            BindingContext = vm;
            _vm = vm;
            Title = MiriRo.Resources.LanguageResource.LanguageResource.RequestAttendanceTitle;
            vm.SelectedRequestAttendanceRequest += ViewModel_SelectedRequestAttendanceRequest;
            
            _showPopup = async (r, message) =>
            {
                // A message sent from a background thread is passed to the UI thread through the
                // Dispatcher, and the handler returns without waiting for that popup.
                if (Dispatcher.IsDispatchRequired)
                {
                    Dispatcher.Dispatch(async () =>
                    {
                        PopUpPage popup = new PopUpPage(message.Title, message.Content);
                        await popup.ShowAsync();
                    });
                }
                else
                {
                    PopUpPage popup = new PopUpPage(message.Title, message.Content);
                    await popup.ShowAsync();
                }
            };
            WeakReferenceMessenger.Default.Register(this, _showPopup);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // OnDisappearing removed the registration, so a page shown again registers anew.
            if (!WeakReferenceMessenger.Default.IsRegistered<ShowPopupMessage>(this))
                WeakReferenceMessenger.Default.Register(this, _showPopup);

            // Dispatch returns at once, so OnAppearing finishes first and LoadData runs about 300
            // ms later on the UI thread.
            Dispatcher.Dispatch(async () =>
            {
                await Task.Delay(300);
                _vm.LoadData();
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Registration happens in the constructor and again in OnAppearing.
            WeakReferenceMessenger.Default.Unregister<ShowPopupMessage>(this);
        }
    }
}
