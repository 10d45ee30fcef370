/*
 * Builds the app's navigation. First it registers push routes for the pages, then it adds shell
 * items in a fixed order. Entry pages (loading, tutorial, activation, PIN) are kept out of the
 * flyout. Menu entries follow, and some of them appear only when the stored activation record and
 * settings allow it.
 */
using System;
using MiriRo.Helpers;
using MiriRo.Resources.LanguageResource;
using MiriRo.Views;

namespace MiriRo
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();

            RegisterRoutes();

            // Queued to the UI thread, so the label text is set after the constructor returns.
            Dispatcher.Dispatch(() =>
            {
                appVersion.Text = $"{LanguageResource.AppVersion}: {AppConfig.AppVersion}";
            });

            // Added as the first item, so the shell shows it on start; its route matches the
            // "//LoadingPage" target used in OnResume.
            AddShellContent("Loading...", typeof(LoadingPage), "LoadingPage", null, true);

            AddShellContent("Tutorial", typeof(Tutorial1Page), nameof(Tutorial1Page), null, true);

            AddShellContent("Ativacao", typeof(ActivationPage), nameof(ActivationPage), null, true);
            AddShellContent("Ativacao por CPF", typeof(ActivationPersonalDocumentPage), nameof(ActivationPersonalDocumentPage), null, true);
            AddShellContent("Ativacao por CPF - Confirmação", typeof(ActivationPersonalDocumentConfirmationPage), nameof(ActivationPersonalDocumentConfirmationPage), null, true);

            AddShellContent("PIN", typeof(PinPage), nameof(PinPage), null, true);

            AddShellContent("MivoLix", typeof(HomePage), nameof(HomePage), "\uF80C", false);

            // Defaults used when no activation record exists: configuration stays visible and
            // light kiosk is off.
            var showConfig = true;
            var lightKiosk = false;
            // The first read here can trigger a database query through App.ActivationDetails.
            if (App.ActivationDetails != null)
            {
                lightKiosk = App.ActivationDetails.LightKiosk;
                showConfig = App.ActivationDetails.ShowConfig;
            }

            // The activity list needs both the setting and a light-kiosk activation.
            if (Settings.ShowActivities && lightKiosk)
            {
                AddShellContent(LanguageResource.ActivityTitle, typeof(ActivityListPage), nameof(ActivityListPage), "\uF0AE", false);
            }

            if (showConfig)
            {
                AddShellContent(LanguageResource.Configurations, typeof(ConfigPage), nameof(ConfigPage), "\uF013", false);
            }
            // Password change and exit are always added, whatever the activation says.
            AddShellContent(LanguageResource.PasswordChange, typeof(ChangePasswordPage), nameof(ChangePasswordPage), "\uF30D", false);

            AddShellContent(LanguageResource.Exit, typeof(LogOutPage), nameof(LogOutPage), "\uF52B", false);
        }

        /// <summary>
        /// Each property name of the anonymous object becomes a route string, so adding a page
        /// takes one new line.
        /// </summary>
        static void RegisterRoutes()
        {
            var routes = new
            {
                LoadingPage = typeof(LoadingPage),
                Tutorial1Page = typeof(Tutorial1Page),
                Tutorial2Page = typeof(Tutorial2Page),
                TutorialPinPage = typeof(TutorialPinPage),
                TutorialPasswordPage = typeof(TutorialPasswordPage),
                ActivityPausePage = typeof(ActivityPausePage),
                MapPage = typeof(MapPage),
                LogOutPage = typeof(LogOutPage),

                LogBookPage = typeof(LogBookPage),

                AttendancesListPage = typeof(AttendancesListPage),
                AttendanceDayPage = typeof(AttendanceDayPage),
                AttendanceEventPage = typeof(AttendanceEventPage),
                AttendanceRequestPage = typeof(AttendanceRequestPage),

                ComptimeEventsPage = typeof(ComptimeEventsPage),

                TimeCardListPage = typeof(TimeCardListPage),
                TimeCardPage = typeof(TimeCardPage),
                TimeCardItemPage = typeof(TimeCardItemPage),
                TimeCardSignPage = typeof(TimeCardSignPage),

                AllowanceViewPage = typeof(AllowanceViewPage),
                RequestAllowancePage = typeof(RequestAllowancePage),

                ChangePasswordPage = typeof(ChangePasswordPage),

                GPSPermissionPage = typeof(GPSPermissionPage),
                StoragePermissionPage = typeof(StoragePermissionPage),
                CameraPermissionPage = typeof(CameraPermissionPage),

                ActivationPage = typeof(ActivationPage),
                ActivationPersonalDocumentPage = typeof(ActivationPersonalDocumentPage),
                ActivationPersonalDocumentConfirmationPage = typeof(ActivationPersonalDocumentConfirmationPage),

                CameraPage = typeof(CameraPage),

                BelsaTecPage = typeof(BelsaTecPage),

                PinPage = typeof(PinPage),
                PasswordPage = typeof(PasswordPage),
                ConfigPage = typeof(ConfigPage),

                OverTimeRequisitionPage = typeof(OverTimeRequisitionPage),

                ActivityListPage = typeof(ActivityListPage),
                ActivityPage = typeof(ActivityPage)
            };

            foreach (var item in routes.GetType().GetProperties())
            {
                // GetValue returns object, so it is cast back to the page Type.
                Routing.RegisterRoute(item.Name, (Type)item.GetValue(routes));
            }
        }

        /// <summary>
        /// When isFlyoutDisable is true, the item can be navigated to but its flyout is disabled
        /// and it is hidden from the menu.
        /// </summary>
        void AddShellContent(string title, Type pageType, string route, string icon = null, bool isFlyoutDisable = false)
        {
            var shellContent = new ShellContent
            {
                Title = title,
                ContentTemplate = new DataTemplate(pageType),
                Route = route
            };

            // Set Flyout behavior
            if (isFlyoutDisable)
            {
                Shell.SetFlyoutBehavior(shellContent, FlyoutBehavior.Disabled);
                Shell.SetFlyoutItemIsVisible(shellContent, false);
            }

            // Set icon if provided
            if (!string.IsNullOrEmpty(icon))
            {
                // "FA" is the font alias registered in MauiProgram. The colour falls back to gray
                // only when there is no current application.
                shellContent.Icon = new FontImageSource
                {
                    Glyph = icon,
                    FontFamily = "FA",
                    Color = (Color)(Application.Current?.Resources["GrayDark"] ?? Colors.Gray)
                };
            }

            // Insertion order is the order in which the items appear in the flyout.
            Items.Add(shellContent);
        }
    }
}
