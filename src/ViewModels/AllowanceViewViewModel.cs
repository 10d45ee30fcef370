/*
 * Shows one allowance request passed in through Shell navigation and lets the user delete it, but
 * only while its approval status is pending. Deletion asks for confirmation, calls the allowances
 * controller, then navigates back on success or shows an error popup otherwise.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MiriRo.Enum;
using MiriRo.Controllers;
using MiriRo.Models;
using MiriRo.Services;
using MiriRo.Helpers;
using MiriRo.Resources.LanguageResource;

namespace MiriRo.ViewModels
{
    [QueryProperty(name: nameof(AllowanceRequest), queryId: "AllowanceRequest")]
    public partial class AllowanceViewViewModel : BaseViewModel
    {
        [ObservableProperty]
        AllowanceRequestModel? allowanceRequest;

        [ObservableProperty]
        bool allowDelete;

        /// <summary>
        /// The generated hook runs each time AllowanceRequest is set, including from the navigation
        /// query, so AllowDelete is recomputed for every request shown; a null request disables
        /// deletion.
        /// </summary>
        partial void OnAllowanceRequestChanged(AllowanceRequestModel? value)
        {
            if (value != null)
                AllowDelete = value.ApproveStatusID == ApproveStatus.Pending;
            else
                AllowDelete = false;
        }

        [RelayCommand]
        async Task DeleteRequestAsync()
        {
            if (AllowanceRequest == null)
                return;

            if (!await Shell.Current.DisplayAlert(LanguageResource.Allowance, LanguageResource.RequestAllowanceConfirmDelete, LanguageResource.Ok, LanguageResource.Cancel))
                return;

            try
            {
                // IsBusy is raised before the controller call and cleared in the finally block, so
                // it drops even when the delete throws.
                IsBusy = true;
                var resultService = await AllowancesController.DeleteAllowanceRequest(AllowanceRequest);
                // On a failed result the page stays open and shows the service's ErrorMessage.
                if (resultService.IsSuccess == true)
                    await Shell.Current.GoToAsync("..");
                else
                    PopupHelper.Show(title: "Erro", content: resultService.ErrorMessage);
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex);
                PopupHelper.Show(title: "Erro", content: ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Returns to the previous page without changing the request.
        /// </summary>
        [RelayCommand]
        public static async Task CancelAsync()
        {
            await Shell.Current.GoToAsync("..");
        }
    }
}
