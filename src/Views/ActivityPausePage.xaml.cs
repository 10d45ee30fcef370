/*
 * Ends an activity or backs out of doing so. Confirm sends the comments text to
 * ActivityController.EndActivityAsync, then navigates to the HomePage route. Cancel pops back
 * without ending anything. The popup title, message and open flag raise change notifications so
 * bindings refresh.
 */
using Microsoft.Maui.Controls;
using System;
using MiriRo.Controllers;

namespace MiriRo.Views
{
    public partial class ActivityPausePage : ContentPage
    {
        private bool _popupIsOpen = false;
		private string _popupTitle = "";
        private string _popupMessage = "";

        /// <summary>
        /// Each setter notifies even when the value is unchanged.
        /// </summary>
        public string PopupTitle
        {
            get => _popupTitle;
            set
            {
                _popupTitle = value;
                OnPropertyChanged(nameof(PopupTitle));
            }
        }
        public string PopupMessage
        {
            get => _popupMessage;
            set
            {
                _popupMessage = value;
                OnPropertyChanged(nameof(PopupMessage));
            }
        }

		public bool PopupIsOpen
		{
			get => _popupIsOpen;
			set
			{
				_popupIsOpen = value;
				OnPropertyChanged(nameof(PopupIsOpen));
			}
		}
		public ActivityPausePage()
        {
            InitializeComponent();
        }

		private async void OnbtnConfirm_ClickedAsync(object sender, EventArgs args)
		{
            // Navigation waits for this call, so if it throws, the page stays.
            await ActivityController.EndActivityAsync(txtComments.Text);
			await Shell.Current.GoToAsync("//HomePage");
		}

		private async void OnbtnCancel_Clicked(object sender, EventArgs args)
		{
			// ".." pops one level, leaving the activity running.
			await Shell.Current.GoToAsync("..");			
		}


	}
}
