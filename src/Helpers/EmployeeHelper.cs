/*
 * Handles employee login, the rules for whether an employee may punch, avatar image addresses, and
 * mapping photo file paths back to employee IDs. Login checks the local database first and asks
 * EmployeeController only when no local employee matches.
 */
using System.Linq;
using System.Threading.Tasks;
using MiriRo.Controllers;
using MiriRo.Models;
using MiriRo.Resources.LanguageResource;
using MiriRo.Services;

namespace MiriRo.Helpers
{
    public  static class EmployeeHelper
    {
        public static async Task<EmployeeModel> LoginAsync(string pin, string password)
        {
            var employee = App.Database.GetEmployee(pin, password);
            if (employee != null)
                return employee;

            employee = await EmployeeController.UpdateEmployeeAsync(pin, password);
            return employee;
        }

        /// <summary>
        /// Demo activation allows everything. Otherwise a punch needs a non-null employee with
        /// AllowAttendance and AttendanceIsNecessary set, and in individual mode BlockAppAttendance
        /// must be off.
        /// </summary>
        public static bool AllowRegisterAttendance(EmployeeModel employee)
        {
            if (ActivationHelper.IsDemo())
                return true;

            if (employee == null)
            {
                return false;
            }
            if (!employee.AllowAttendance)
            {
                return false;
            }
            if (!employee.AttendanceIsNecessary)
            {
                return false;
            }

            if (Settings.IsIndividual && employee.BlockAppAttendance)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Manual punches need every AllowRegisterAttendance rule plus DenyManual off. Demo mode
        /// skips both checks, so even a null employee passes.
        /// </summary>
        public static bool AllowManualAttendance(EmployeeModel employee)
        {
            if (ActivationHelper.IsDemo())
                return true;

            if (!AllowRegisterAttendance(employee))
            {
                return false;
            }
            if (employee.DenyManual)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns an empty string for a null employee or a blank avatar; otherwise builds the
        /// address from company ID, employee ID and avatar file name.
        /// </summary>
        public static string AvatarURL(EmployeeModel employee)
        {
            if (employee == null || string.IsNullOrWhiteSpace(employee.Avatar))
                return "";

            return $"https://images.example/img-{employee.CompanyID}/avatars/employeeid-{employee.EmployeeID}/t-med-{employee.Avatar}";
        }

        /// <summary>
        /// Checks the employee whose ID is in Settings.EmployeeID, loaded from the local database.
        /// </summary>
        public static ResultService HasAccess()
        {
            if (!AllowRegisterAttendance(App.Database.GetEmployee(Settings.EmployeeID)))
            {
                return ResultService.ShowPopUp(LanguageResource.Ops, LanguageResource.NoPermission, LanguageResource.ContactHR, ""); ;
            }
            return ResultService.Success();
        }

        /// <summary>
        /// For paths without "Temp", the ID is the parent folder name: "a/b/57/x.jpg" gives 57, and
        /// a non-numeric folder gives 0. For Temp paths, it returns the employee of the first
        /// stored attendance whose SyncGUID appears in the path. It returns 0 when nothing matches
        /// or an error is written to the console.
        /// </summary>
        public static int GetEmployeeIDByFolder(string filePath)
        {
                try
                {
                    int employeeID;
                    if (!filePath.Contains("Temp"))
                    {
                        var parts = filePath.Split('/');
                        int.TryParse(parts[parts.Length - 2], out employeeID);
                        return employeeID;
                    }

                    var atts = App.Database.GetEmployeeAttendances(filePath);
                    if (atts != null)
                    {
                        foreach (var att in atts)
                        {
                            if (filePath.Contains(att.SyncGUID))
                                return att.EmployeeID;
                        }
                    }

                }
                catch (System.Exception ex)
                {
                    System.Console.WriteLine(ex);
                }
            return 0;
        }
    }
}
