/*
 * Base view model with observable version, busy and active flags, plus helpers that send
 * notification and popup requests through the default weak-reference messenger, so a sender needs
 * no reference to the receiver.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using MiriRo.Models;
using MiriRo.Services;

namespace MiriRo.ViewModels
{
    public partial class BaseViewModel : ObservableObject
    {
        [ObservableProperty]
        string _appVersion;

        /// <summary>
        /// CameraViewModel checks this flag to refuse a second photo submission while one is
        /// running.
        /// </summary>
        [ObservableProperty]
        bool _isBusy;

        [ObservableProperty]
        bool _isActive;

        protected static void MessengerNotification(MessengerModel message)
        {
            WeakReferenceMessenger.Default.Send(new MessengerNotificationService(message));
        }

        /// <summary>
        /// Asks the screen on show (it registers for ShowPopupMessage) to open a popup.
        /// </summary>
        protected static void ShowPopup(string title, string content)
        {
            WeakReferenceMessenger.Default.Send(new ShowPopupMessage(title, content));
        }
    }
}
