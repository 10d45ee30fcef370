/*
 * Shows a snackbar message on the main thread, coloured as success or alert from the app's
 * resources, with hard-coded colour fallbacks.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;

namespace MiriRo.Helpers;

public static class SnackbarHelper
{
    #region PUBLIC METHODS

    public static void Show(string message, bool alert = false, int seconds = 5)
    {
        // The body runs later on the main thread, so Show returns at once and callers cannot await
        // the snackbar.
        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(async () =>
        {
            var backgroundKey = "TWSuccess200";
            var textKey = "TWSuccess700";
            var backgroundFallback = Colors.GreenYellow;
            var textFallback = Colors.DarkGreen;


            // alert swaps both colour keys and both fallbacks together: alert true uses TWError200
            // for the background and TWError700 for the text, with Red and White as fallbacks.
            if (alert)
            {
                backgroundKey = "TWError200";
                backgroundFallback = Colors.Red;
                textKey = "TWError700";
                textFallback = Colors.White;
            }

            // The fallback colours are used only when there is no current Application; otherwise
            // the resource value is cast to Color.
            var options = new SnackbarOptions
            {
                BackgroundColor =
                    (Color)(Microsoft.Maui.Controls.Application.Current?.Resources[backgroundKey] ??
                            backgroundFallback),
                TextColor =
                    (Color)(Microsoft.Maui.Controls.Application.Current?.Resources[textKey] ??
                            textFallback),
                ActionButtonTextColor = Colors.Yellow,
                CornerRadius = new CornerRadius(10),
                Font = Microsoft.Maui.Font.SystemFontOfSize(18)
            };
            // No action callback is passed and the action text is empty; seconds sets how long the
            // snackbar stays, 5 by default.
            await Snackbar.Make(message, null, "", TimeSpan.FromSeconds(seconds), options).Show();
        });
    }

    #endregion
}
