/*
 * Keeps the local employee table in step with the server and handles employee login and password
 * changes. GetEmployees refreshes at most once per day unless forced, guarded by a SemaphoreSlim,
 * and replaces the whole table on success. The other methods call a single endpoint and write the
 * returned or changed employee to the database.
 */
using MiriRo.Services;
using MiriRo.Helpers;
using MiriRo.Models;

namespace MiriRo.Controllers
{
    public static class EmployeeController
    {
        static readonly SemaphoreSlim _semaphoreGetEmployees = new(1, 1);
        public static async Task GetEmployees(bool forceUpdate = false)
        {
            if (ActivationHelper.IsDemo()) return;

            await _semaphoreGetEmployees.WaitAsync();
            try
            {
                // The expiry time lives in Settings, so a download within the last day is skipped
                // even after the app restarts.
                if (!forceUpdate && Settings.DownloadEmployeesExpiresIn >= DateTime.UtcNow)
                    return;

                var employeeResult = await RestService.GetAsync<List<EmployeeModel>>(AppConfig.URIListEmployees);

                if (!employeeResult.IsSuccess)
                {
                    // Resetting the expiry to MinValue makes the next call download again instead
                    // of waiting out the day.
                    Settings.DownloadEmployeesExpiresIn = DateTime.MinValue;
                    return;
                }

                // A list of exactly one employee marks the device as individual; zero or several
                // clear it.
                Settings.IsIndividual = employeeResult.Value.Count == 1;

                // The table is emptied before the new list is written, so employees missing from
                // the response are removed.
                App.Database.DeleteAllEmployees();

                foreach (EmployeeModel employee in employeeResult.Value)
                {
                    App.Database.SaveEmployee(employee);
                }

                // The next download becomes due one day after this successful one.
                Settings.DownloadEmployeesExpiresIn = DateTime.UtcNow.AddDays(1);
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex);
            }
            finally
            {
                _semaphoreGetEmployees?.Release();
            }
        }

        /// <summary>
        /// Looks up an employee by document number and returns EmployeeID 0 when nothing is found.
        /// Unlike the other methods here, it rethrows exceptions after reporting them.
        /// </summary>
        public static async Task<EmployeeModel> GetEmployeeByPersonalDocument(string personalDocument)
        {
            try
            {
                var employeeResult = await RestService.GetAsync<EmployeeModel>($"{AppConfig.URIGetEmployeeByPersonalDocument}" + "/" + personalDocument, false);

                if (employeeResult.IsSuccess && employeeResult.Value != null)
                {
                    return employeeResult.Value;
                }
                return new EmployeeModel { EmployeeID = 0 };
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex);
                throw;
            }
        }

        public static async Task<bool> UpdatePassword(int employeeID, string password)
        {
            try
            {
                // The password is URI-escaped so that characters such as '/' or '?' stay inside
                // one path segment.
                var response = await RestService.GetAsync($"{AppConfig.URIUploadEmployee}/{employeeID}/{Uri.EscapeDataString(password)}");
                if (response.IsSuccess)
                {
                    // The local record changes only after the server accepts the new password, and
                    // ChangePassword is cleared at the same time.
                    EmployeeModel employee = App.Database.GetEmployee(employeeID);
                    employee.Password = password;
                    employee.ChangePassword = false;
                    App.Database.SaveEmployee(employee);
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex);
                return false;
            }
        }

        public static async Task<EmployeeModel?> UpdateEmployeeAsync(string pin, string password)
        {
            try
            {
                // On success the returned employee overwrites the local record; failure and
                // exceptions both return null.
                var response = await RestService.GetAsync<EmployeeModel>($"{AppConfig.URILogin}/{Uri.EscapeDataString(pin)}/{Uri.EscapeDataString(password)}");
                if (response.IsSuccess)
                {
                    App.Database.SaveEmployee(response.Value);
                    return response.Value;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex);
                return null;
            }
        }
    }
}
