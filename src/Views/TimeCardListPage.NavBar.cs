/*
 * Shows the time card list under a custom title bar whose settings icon opens the "settings"
 * route. Each time the page appears it reloads data through the view model's LoadData command, and
 * it blocks the hardware back button.
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Input;
using LocalizationResourceManager.Maui;
using Syncfusion.Maui.Popup;
using MiriRo.CustomViews;
using MiriRo.ViewModels;
using static MiriRo.CustomViews.CustomNavBar;

namespace MiriRo.Views;

    public partial class TimeCardListPage : ContentPage
    {
        private readonly I18NExtension _i18n;

        public TimeCardListPage(
            TimeCardListViewModel viewModel,
            I18NExtension i18n
            )
        {
            InitializeComponent();
            BindingContext = viewModel;
            _i18n = i18n;

            var navBar = new CustomNavBar();
            navBar.SettingsIconClicked += OnSettingsIconClicked;
            // The page shows this bar, so its settings icon is the one the user taps.
            Shell.SetTitleView(this, navBar);

	        // Applies app-wide: the Android window resizes when the keyboard opens instead of
	        // covering content.
	        Application.Current?.On<Microsoft.Maui.Controls.PlatformConfiguration.Android>().UseWindowSoftInputModeAdjust(Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust.Resize);
        }
        private async void OnSettingsIconClicked(object? sender, EventArgs e)
        {
           await Shell.Current.GoToAsync("settings");

        }

		protected override void OnAppearing()
		{
			base.OnAppearing();
			
			if(BindingContext is TimeCardListViewModel viewModel)
			{
				// Runs on every appearance, including the return from settings, so the list is
				// refreshed each time.
				viewModel.LoadData.Execute(null);
			}
			
		}

		protected override bool OnBackButtonPressed()
		{
			// Returning true marks the press as handled, so back cannot leave this page.
			return true;
		}

	}
