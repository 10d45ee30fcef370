/*
 * Device activation against the server, plus a daily copy of the equipment's flags into the stored
 * activation. Activate posts the trimmed codes with the device serial number.
 * ActivateByPersonalDocument posts only the employee's document. Both send no token and pass the
 * reply to SaveActivation. SaveActivation either returns an error model or stores the reply, makes
 * it App.ActivationDetails and resets two download expiries. UpdateEquipmentAsync reads and
 * rewrites that same App.ActivationDetails, so it needs a prior successful activation.
 */
using MiriRo.Services;
using MiriRo.Helpers;
using MiriRo.Models;

namespace MiriRo.Controllers
{
    public static class ActivationController
    {
        /// <summary>
        /// Activates this device with the two codes from the HR system. On success the activation
        /// is stored and becomes App.ActivationDetails; on failure HasError and Error tell why.
        /// </summary>
        public static async Task<ActivationModel> Activate(string code1, string code2)
        {
            // Codes are trimmed with null-propagation, so a null code stays null instead of
            // throwing.
            var activation = new ActivationModel
            {
                AppCode1 = code1?.Trim(),
                AppCode2 = code2?.Trim(),
                SerialNumber = DeviceHelper.SerialNumber()
            };

            // No token is used because the device has none until this call succeeds.
            return SaveActivation(await RestService.PostReturnAsync<ActivationModel, ActivationModel>(activation, AppConfig.URIActivation, useToken: false));
        }

        /// <summary>
        /// Activates this device for the one employee who owns the personal document.
        /// </summary>
        public static async Task<ActivationModel> ActivateByPersonalDocument(string personalDocument)
        {
            var employee = new EmployeeModel { PersonalDocument = personalDocument };

            return SaveActivation(await RestService.PostReturnAsync<EmployeeModel, ActivationModel>(employee, AppConfig.URIActivationByPersonalDocument, useToken: false));
        }

        /// <summary>
        /// On failure the caller gets a fresh model with only HasError and Error set, and nothing
        /// is stored.
        /// </summary>
        private static ActivationModel SaveActivation(ResultService<ActivationModel> result)
        {
            if (!result.IsSuccess)
            {
                return new ActivationModel { HasError = true, Error = result.ErrorMessage };
            }

            // The reply is stored in the database and held in memory, so later code works from the
            // server's version rather than the one posted.
            App.Database.SaveActivation(result.Value);
            App.ActivationDetails = result.Value;
            // The earliest possible date counts as long past, so the next employee download is not
            // skipped as fresh.
            Settings.DownloadEmployeesExpiresIn = DateTime.MinValue;
            // The equipment download is put off a day, so UpdateEquipmentAsync skips it unless
            // forced.
            Settings.DownloadEquipmentExpiresIn = DateTime.UtcNow.AddDays(1);
            return result.Value;
        }

        /// <summary>
        /// Copies the equipment's current flags into the stored activation, at most once a day
        /// unless forced.
        /// </summary>
        public static async Task UpdateEquipmentAsync(bool force = false)
        {
            if (ActivationHelper.IsDemo()) return;

            try
            {
                // The download runs only when forced or when the stored expiry is already past; an
                // expiry later than now returns at once.
                if (!force && Settings.DownloadEquipmentExpiresIn >= DateTime.UtcNow)
                    return;

                var result = await RestService.GetAsync<EquipmentModel>(AppConfig.URIGetEquipment);
                if (!result.IsSuccess)
                {
                    // After a failed download the expiry is reset to the earliest date, so the
                    // next call retries instead of waiting a day.
                    Settings.DownloadEquipmentExpiresIn = DateTime.MinValue;
                    return;
                }

                // The equipment fields are copied onto the in-memory activation object, and that
                // same object is saved, so App.ActivationDetails sees the new flags without a
                // reload.
                var activation = App.ActivationDetails;
                var equipment = result.Value;
                activation.EquipmentName = equipment.EquipmentName;
                activation.AllowFacial = equipment.AllowFacial;
                activation.AllowPIN = equipment.AllowPIN;
                activation.AllowNoGPS = equipment.AllowNoGPS;
                activation.AllowNoAutomaticTime = equipment.AllowNoAutomaticTime;
                activation.BlockNotInVirtualFence = equipment.BlockNotInVirtualFence;
                activation.TimezoneOffset = equipment.TimezoneOffset;
                App.Database.SaveActivation(activation);

                // The expiry moves forward one day only after the save succeeds.
                Settings.DownloadEquipmentExpiresIn = DateTime.UtcNow.AddDays(1);
            }
            catch (Exception ex)
            {
                // Any exception is tracked and swallowed, and the expiry stays as it was.
                MonitorHelper.TrackError(ex);
            }
        }
    }
}
