using MiriRo.Helpers;
using MiriRo.Models;
using MiriRo.Services;

namespace MiriRo.Controllers
{
    public static class LogBookController
    {
        /// <summary>
        /// The day's entry, or a new one for that day when the server gives none.
        /// </summary>
        public static async Task<AttendanceRegisterLogBookModel> GetLogBook(int employeeID, DateTime baseDate)
        {
            // There is no try/catch here, so exceptions reach the caller.
            var result = await RestService.GetAsync<AttendanceRegisterLogBookModel>($"{AppConfig.URIGetLogBook}?employeeID={employeeID}&baseDate={baseDate:yyyy-MM-dd}");

            // The fallback takes CompanyID from Settings, not from the arguments.
            return result.IsSuccess ? result.Value : new() { CompanyID = Settings.CompanyID, EmployeeID = employeeID, BaseDate = baseDate };
        }

        public static async Task<ResultService> PostLogBook(AttendanceRegisterLogBookModel logBook)
        {
            // The service result is returned unchanged.
            return await RestService.PostAsync(logBook, AppConfig.URIPostLogBook);
        }
    }
}
