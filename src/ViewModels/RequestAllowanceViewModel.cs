/*
 * A view model for filing an allowance request: shell navigation supplies BaseDate, and
 * LoadDataAsync sets the allowed date window, copies BaseDate into SelectedDate and loads the
 * allowance types. Changing the notes or the type, and picking a file, reruns EnableRequest, which
 * rebuilds the per-field error flags and messages and IsComplete. TakePhoto and SelectFile store
 * the pick in the shared File field after an extension check. AddRequest checks the inputs again,
 * builds the request model, copies or converts the attachment, sends it through the controller and
 * navigates back on success.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using MiriRo.Controllers;
using MiriRo.Enum;
using MiriRo.Helpers;
using MiriRo.Models;

namespace MiriRo.ViewModels
{
    [QueryProperty(nameof(BaseDate), "BaseDate")]
    public partial class RequestAllowanceViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// Filled from the "BaseDate" navigation query; LoadDataAsync copies it into SelectedDate.
        /// </summary>
        [ObservableProperty]
        private DateTime _baseDate;

        [ObservableProperty]
        private DateTime _selectedDate;

        [ObservableProperty]
        private DateTime _maxDate;

        [ObservableProperty]
        private DateTime _minDate;

        [ObservableProperty]
        private string _allowanceNotes;

        [ObservableProperty]
        private string _allowanceICD;

        /// <summary>
        /// The chosen attachment; null means none. It is not observable, so HasAttachment mirrors
        /// it for bindings.
        /// </summary>
        private FileResult File;

        [ObservableProperty]
        private bool _hasAttachment;

        [ObservableProperty]
        private string _fileName;

        [ObservableProperty]
        private bool _showICD;

        /// <summary>
        /// Copied from the selected type and read by EnableRequest's attachment check.
        /// </summary>
        [ObservableProperty]
        private bool _attachmentMandatory;

        [ObservableProperty]
        private string _errorMessageDate = string.Empty;

        [ObservableProperty]
        private string _errorMessageType = string.Empty;

        [ObservableProperty]
        private bool _hasErrorType;

        [ObservableProperty]
        private string _errorMessageReason = string.Empty;

        [ObservableProperty]
        private bool _hasErrorReason;

        [ObservableProperty]
        private string _errorMessageAttachment = string.Empty;

        [ObservableProperty]
        private bool _hasErrorAttachment;

        [ObservableProperty]
        private bool _isComplete;

        [ObservableProperty]
        private AllowanceTypeModel _selectedAllowanceType;

        public ObservableCollection<AllowanceTypeModel> AllowanceTypes { get; set; } = new();

        #endregion Properties

        #region Methods

        /// <summary>
        /// Clears every message, then sets each error flag and its message again, so stale errors
        /// never remain. It runs on the main thread because it is reached from property setters and
        /// after awaits. Example: a type is chosen that needs no attachment, and the notes are
        /// "abc" (3 chars): HasErrorReason is true and IsComplete is false.
        /// </summary>
        private void EnableRequest()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                IsComplete = false;
                ErrorMessageType = string.Empty;
                ErrorMessageReason = string.Empty;
                ErrorMessageAttachment = string.Empty;
                ErrorMessageDate = string.Empty;

                HasErrorType = SelectedAllowanceType is null;
                if (HasErrorType) ErrorMessageType = MiriRo.Resources.LanguageResource.LanguageResource.RequestAllowanceType;

                // Null, empty or shorter than 10 characters fails; exactly 10 passes.
                var reasonOk = !string.IsNullOrEmpty(AllowanceNotes) && AllowanceNotes.Length >= 10;
                HasErrorReason = !reasonOk;
                if (!reasonOk) ErrorMessageReason = MiriRo.Resources.LanguageResource.LanguageResource.MinCharacters;

                // Passes when the type needs no attachment, or when it needs one and HasAttachment
                // is true.
                var attachmentOk = !AttachmentMandatory || AttachmentMandatory && HasAttachment;
                HasErrorAttachment = !attachmentOk;
                if (!attachmentOk) ErrorMessageAttachment = MiriRo.Resources.LanguageResource.LanguageResource.RequestAllowanceAttachMandatory;

                // The date is not validated here; ErrorMessageDate is only cleared.
                IsComplete = !HasErrorType && reasonOk && attachmentOk;
            });
        }

        public async Task LoadDataAsync()
        {
            // Runs before the types load, so HasErrorType starts true while no type is selected.
            EnableRequest();

            MaxDate = DateTime.Now;
            // The pickable range runs from 35 days before now up to now, with the time of day
            // kept.
            MinDate = MaxDate.AddDays(-35);

            MainThread.BeginInvokeOnMainThread(() =>
            {
                SelectedDate = BaseDate;
            });

            await GetAllowanceType();
        }

        /// <summary>
        /// Reads the types from the local database, then appends them on the main thread without
        /// clearing the list first.
        /// </summary>
        private async Task GetAllowanceType()
        {
            try
            {
                IsBusy = true;
                var result = App.Database.GetAllowanceType();
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    foreach (var item in result)
                    {
                        AllowanceTypes.Add(item);
                    }
                });
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex);
                // Any failure while loading the types leaves the page.
                await Shell.Current.GoToAsync("..");
            }
            finally
            {
                IsBusy = false;
            }
        }

        [RelayCommand]
        private async Task TakePhoto()
        {
            Settings.ProcessingTask = true;
            try
            {
                // CheckFileExtension returns early on a null result, and HasAttachment keeps its
                // previous value.
                File = await MediaPicker.CapturePhotoAsync();
                await CheckFileExtension();
                EnableRequest();
            }
            catch (Exception ex) 
            {
                PopupHelper.Show(
                    MiriRo.Resources.LanguageResource.LanguageResource.Error,
                    MiriRo.Resources.LanguageResource.LanguageResource.Failure
                );
                MonitorHelper.TrackError(ex);
            }
        }

        [RelayCommand]
        private async Task SelectFile()
        {
            Settings.ProcessingTask = true;
            try
            {
                File = await FilePicker.PickAsync();
                await CheckFileExtension();
                EnableRequest();
            }
            catch (Exception ex)
            {
                PopupHelper.Show(
                    MiriRo.Resources.LanguageResource.LanguageResource.Error,
                    MiriRo.Resources.LanguageResource.LanguageResource.Failure
                );
                MonitorHelper.TrackError(ex);
            }
        }

        /// <summary>
        /// Takes the extension from FullPath, drops the dot and uppercases it, then looks it up in
        /// FilesHelper.FilesFormat; "scan.pdf" becomes "PDF". A rejected file shows an alert and
        /// clears File and HasAttachment.
        /// </summary>
        private async Task CheckFileExtension()
        {
            try
            {
                if (File == null)
                    return;

                string extension = Path.GetExtension(File.FullPath);
                bool isValid = FilesHelper.FilesFormat.Contains(extension.Replace(".", "").ToUpper());

                if (!isValid)
                {
                    await Shell.Current.DisplayAlert("", "Somente os formatos JPG , PNG e PDF são suportados", "Ok");
                    File = null;
                    HasAttachment = false;
                }
                else
                {
                    HasAttachment = true;
                }

                // Raises the HasAttachment change notification again, even when the value did not
                // change.
                OnPropertyChanged(nameof(HasAttachment));
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex);
            }
        }

        /// <summary>
        /// Setting AllowanceNotes fires OnAllowanceNotesChanged, which reruns EnableRequest; the
        /// selected type is kept.
        /// </summary>
        private void CleanScreen()
        {
            File = null;
            AllowanceNotes = string.Empty;
            HasAttachment = false;
        }

        [RelayCommand]
        private async Task AddRequest()
        {
            // Ignores new submits while a request is in flight.
            if (IsBusy) return;

            try
            {
                if (SelectedAllowanceType == null)
                {
                    PopupHelper.Show(
                        MiriRo.Resources.LanguageResource.LanguageResource.RequestAllowanceType,
                        ""
                    );
                    IsBusy = false;
                    return;
                }

                // Checks the File field directly rather than HasAttachment.
                if (SelectedAllowanceType.AttachmentMandatory && File == null)
                {
                    PopupHelper.Show(
                        MiriRo.Resources.LanguageResource.LanguageResource.RequestAllowanceAttach,
                        ""
                    );
                    IsBusy = false;
                    return;
                }

                // An empty string fails by length, matching the 10-character rule in
                // EnableRequest.
                if (AllowanceNotes == null || AllowanceNotes.Length < 10)
                {
                    PopupHelper.Show(
                       MiriRo.Resources.LanguageResource.LanguageResource.MinCharacters,
                       ""
                   );
                    IsBusy = false;
                    return;
                }

                // Set only after the checks pass; the finally block resets it on every path.
                IsBusy = true;

                // Every new request starts as Pending; ICD may be null when the type does not show
                // that field.
                AllowanceRequestModel allowanceRequest = new()
                {
                    BaseDate = SelectedDate,
                    AllowanceTypeID = SelectedAllowanceType.AllowanceTypeID,
                    AllowanceType = SelectedAllowanceType.AllowanceType,
                    AllowanceNotes = AllowanceNotes,
                    ApproveStatusID = ApproveStatus.Pending,
                    CreatedDate = DateTime.Now,
                    EmployeeID = Settings.EmployeeID,
                    ICD = AllowanceICD
                };

                string safePath = string.Empty;
                string mimeType = string.Empty;

                // Without an attachment, both safePath and mimeType are sent as empty strings.
                if (File != null)
                {
                    // Uses FileName here, while CheckFileExtension uses FullPath.
                    var extension = Path.GetExtension(File.FileName)?.ToLowerInvariant();

                    // A PDF is copied unchanged; any other accepted format is converted to JPEG,
                    // so its MIME type is always image/jpeg.
                    if (extension == ".pdf")
                    {
                        safePath = await FilesHelper.CopyToSafePathAsync(File);
                        mimeType = "application/pdf";
                    }
                    else
                    {
                        safePath = await FilesHelper.ConvertToJpegAsync(File);
                        mimeType = "image/jpeg";
                    }
                }

                var result = await AllowancesController.AddAllowanceRequest(allowanceRequest, safePath, mimeType);

                // On success the processing flag is cleared, the form is reset and the page
                // closes; on failure the controller's message is shown and the page stays open.
                if (result.IsSuccess)
                {
                    Settings.ProcessingTask = false;
                    CleanScreen();
                    SnackbarHelper.Show(
                        MiriRo.Resources.LanguageResource.LanguageResource.RequestAllowanceSucess,
                        false
                    );
                    await Shell.Current.GoToAsync("..");
                }
                else
                {
                    PopupHelper.Show(
                        MiriRo.Resources.LanguageResource.LanguageResource.RequestAllowanceTitle,
                        result.ErrorMessage
                    );
                }
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are logged and a generic retry popup is shown.
                MonitorHelper.TrackError(ex);
                PopupHelper.Show(
                    "Erro inesperado",
                    "Por algum motivo sua requisição não foi completada.\nPor favor tente novamente."
                );
            }
            finally
            {
                IsBusy = false;
            }
        }

        [RelayCommand]
        public async Task Cancel()
        {
            // Leaves the page without clearing the form fields.
            Settings.ProcessingTask = false;
            await Shell.Current.GoToAsync("..");
        }

        partial void OnAllowanceNotesChanged(string value)
        {
            EnableRequest();
        }

        partial void OnSelectedAllowanceTypeChanged(AllowanceTypeModel value)
        {
            // A null type leaves the attachment and ICD flags at their last values.
            if(value != null)
            { 
                AttachmentMandatory = value.AttachmentMandatory;
                ShowICD = value.ShowICD;
            }

            EnableRequest();
        }
        #endregion Methods
    }
}
