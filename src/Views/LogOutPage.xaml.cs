/*
 * Arriving on this page resets the stored employee ID to zero and sends the shell to the loading
 * page, reporting any navigation failure instead of throwing.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls;
using Sentry;
using MiriRo.Helpers;

namespace MiriRo.Views
{
    public partial class LogOutPage : ContentPage
    {
        public LogOutPage()
        {
            InitializeComponent();
        }

        protected override async void OnNavigatedTo(NavigatedToEventArgs args)
        {
            base.OnNavigatedTo(args);

            // Runs before navigating, so the reset holds even if the route change fails.
            Settings.EmployeeID = 0;

            try
            {
                await Shell.Current.GoToAsync("//LoadingPage");
            }
            catch (Exception error)
            {
                // Caught here because this handler is async void, so an exception escaping it
                // would have no caller to catch it.
                MonitorHelper.TrackError(error, null, SentryLevel.Error);
            }
        }
    }
}
