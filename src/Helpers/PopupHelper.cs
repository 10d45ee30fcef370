/*
 * Shows popup pages on the UI thread. Each method builds a new page from its arguments and queues
 * its ShowAsync on the main thread, then returns before the popup appears, so callers cannot await
 * it or see its result.
 */
using MiriRo.Views;

namespace MiriRo.Helpers;

public static class PopupHelper
{
    #region PUBLIC METHODS

    public static void Show(string title = "", string content = "")
    {
        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(async () => await new PopUpPage(title, content).ShowAsync());
    }

    public static void ShowAttendanceSuccess(string avatar, string fullName, string eventDate, string eventTime)
    {
        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(async () =>
        {
            await new PopUpAttendanceSuccess(avatar, fullName, eventDate, eventTime).ShowAsync();
        });
    }

    public static void ShowPopupConfirmation(string avatar, string fullName)
    {
        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(async () =>
        {
            await new PopUpFacialConfirmationPage(avatar, fullName).ShowAsync();
        });
    }

    #endregion
}
