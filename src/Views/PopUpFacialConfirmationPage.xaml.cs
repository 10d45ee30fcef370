/*
 * A Syncfusion popup that binds to itself to show an avatar and full name, and turns its accept
 * and decline commands into ConfirmBelsaTec messages on the default weak-reference messenger: true
 * for accept, false for decline.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Popup;
using MiriRo.Messages;

namespace MiriRo.Views;

public partial class PopUpFacialConfirmationPage : SfPopup
{
    #region Private Fields

    /// <summary>
    /// Static, so one guard is shared by every instance of this popup.
    /// </summary>
    private static bool _isProcessing = false;

    #endregion

    #region Public Properties

    public string Avatar { get; set; }

    public string FullName { get; set; }

    #endregion

    #region Constructors

    public PopUpFacialConfirmationPage(string avatar, string fullName)
    {
        Avatar = avatar;
        FullName = fullName;

        AcceptCommand = new Command(OnAcceptCommandExecuted);
        DeclineCommand = new Command(OnDeclineCommandExecuted);
        // Set before InitializeComponent, so the XAML bindings resolve against this popup's
        // properties and commands.
        BindingContext = this;
        InitializeComponent();
    }

    #endregion

    #region Private Methods

    private static void OnAcceptCommandExecuted()
    {
        if (_isProcessing)
        {
            return;
        }

        _isProcessing = true;

        //Go to Confirm TWO Fast process
        WeakReferenceMessenger.Default.Send(new ConfirmBelsaTec(true));
        // Clears the guard about one second later, so repeated accept taps within that time send
        // only one message.
        Task.Delay(1000).ContinueWith(_ => _isProcessing = false);
    }

    private static void OnDeclineCommandExecuted()
    {
        WeakReferenceMessenger.Default.Send(new ConfirmBelsaTec(false));
    }

    #endregion
}
