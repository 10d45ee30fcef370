/*
 * Loads the attendance-day page: it shows the user's avatar, picks an attendance day and a status
 * filter, and then calls LoadPageContentData. That method starts the provider load and shows one
 * of three panels. Each constructor starts a load without awaiting it, so each load method catches
 * its own exceptions, shows a toast and reports the exception to Sentry. The steps share state
 * through GlobalSetting.Instance (the cached AttendanceDay and the IsDataLoaded flag), the saved
 * "StatusFilter" setting and AttendanceDayModel.AttenStatusFilter.
 */
using Microsoft.Maui.Controls;
using System;
using System.Threading.Tasks;
using MiriRo.Helpers;
using MiriRo.Services;
using MiriRo.Services.API;
using MiriRo.Shared;
using System.Linq;
using MiriRo.ViewModels.Attendances;
using MiriRo.Enum;
using Microsoft.Maui.Storage;
using MiriRo.ViewModels;
using MiriRo.Models;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using Sentry;
using MiriRo.Converters;
using MiriRo.Interfaces;

namespace MiriRo.Views;

public partial class AttendanceDayPage : ContentPage
{

	/// <summary>
	/// Loads the signed-in user's own day with filter 0, so the saved or default filter is used.
	/// </summary>
	public AttendanceDayPage()
	{
		InitializeComponent();
	    // The task is discarded, so the constructor returns before any data arrives.
	    _ = LoadPageContentAsync();
    }

	/// <summary>
	/// A filter of 0 or less falls back to the saved filter inside LoadPageContentAsync.
	/// </summary>
	public AttendanceDayPage(int attendanceDayStatusFilter)
	{
		InitializeComponent();
	    _ = LoadPageContentAsync(attendanceDayStatusFilter);
	}

    public AttendanceDayPage(int? userId, int attendanceDayStatusFilter)
    {
        InitializeComponent();
        // Named, so the overload that takes the filter is chosen over the one taking a day id.
        _ = LoadPageContentForAdminAsync(userId, attendanceDayStatusFilter: attendanceDayStatusFilter);
    }

    public AttendanceDayPage(int? userId, int? attenDayId)
    {
        InitializeComponent();
        // A missing day id is passed as 0, so the overload that takes a day id is chosen.
        _ = LoadPageContentForAdminAsync(userId, attenDayId ?? 0);
    }
    /// <summary>
    /// Admin load with both a day id and a filter; a missing day id is passed as 0.
    /// </summary>
    public AttendanceDayPage(int? userId, int? attenDayId, int attendanceDayStatusFilter)
    {
        InitializeComponent();
        _ = LoadPageContentForAdminAsync(userId, attenDayId ?? 0, attendanceDayStatusFilter);
    }

    /// <summary>
    /// Stops early when UserEntId is not positive. It fetches the user's last attendance day only
    /// when none is cached yet, and it stores the result in GlobalSetting so that later loads and
    /// LoadPageContentData read the same day.
    /// </summary>
    private async Task LoadPageContentAsync(int attendanceDayStatusFilter = 0)
    {
        try
        {
            if (GlobalSetting.Instance.UserEntId <= 0)
                return;

            // The image comes from the user fetched by UserId, but the initials come from the
            // stored FullName, not from this response.
            var user = (await GlobalSetting.Instance.Client.Users_GetByID(GlobalSetting.Instance.UserId))?.result;

            imgProfilePic.Source = user?.imagePath;
            lbAvatar.Text = Helper.GetInitials(GlobalSetting.Instance.FullName);

            if (GlobalSetting.Instance.AttendanceDay == null)
            {
                var att = await GlobalSetting.Instance.Client.AttendanceDay_GetLastByUserId(GlobalSetting.Instance.UserEntId);
                if (att.status != 1 && String.IsNullOrEmpty(att.result.title_mn) && String.IsNullOrEmpty(att.result.title_en))
                    return;

                GlobalSetting.Instance.AttendanceDay = att.result;

                // Parses the stored date string and redisplays it as year/month/day.
                lbCalendarDate.Text = DateTime.Parse(GlobalSetting.Instance.AttendanceDay.attenDayDate).ToString("yyyy/MM/dd");
                vmAttendanceDay.BindingContext = GlobalSetting.Instance.AttendanceDay;
            }

            // Settings must be loaded before the "StatusFilter" key is read.
            await Settings.Load();

            // The stored value is cast to AttendanceDayStatus; with no saved value the selection
            // is reset to All.
            if (Settings.Values.ContainsKey("StatusFilter"))
                AttendanceDayModel.AttenStatusFilter?.SetSelectedFilter((AttendanceDayStatus)Settings.Values["StatusFilter"]);
            else
                AttendanceDayModel.AttenStatusFilter?.SetSelectedFilter(AttendanceDayStatus.All);


            // A positive argument overrides the saved filter for this load only, while the
            // selection set above stays as it is.
            if (attendanceDayStatusFilter > 0)
                await LoadPageContentData(
                    (AttendanceDayStatus)attendanceDayStatusFilter);
            else
                await LoadPageContentData(
                    AttendanceDayModel.AttenStatusFilter.GetSelectedFilter());

        }
        catch (Exception ex)
        {
            // Clears IsDataLoaded so that other code does not treat the page as loaded after a
            // failure.
            GlobalSetting.Instance.IsDataLoaded = false;
            _ = AppDialog.ToastUp("алдаа гарлаа", AppColor.Danger);
            Sentry.SentrySdk.CaptureException(ex);
        }
    }

    /// <summary>
    /// Admin load for a given user and day id. The label shows today's date rather than the day's
    /// own date, and the cached AttendanceDay is bound as it is, without a fetch.
    /// </summary>
    private async Task LoadPageContentForAdminAsync(int? userId, int attenDayId, int attendanceDayStatusFilter = 0)
    {
        try
        {
            if (userId <= 0)
                return;

            var user = (await GlobalSetting.Instance.Client.Users_GetByID(GlobalSetting.Instance.UserId))?.result;

            imgProfilePic.Source = user?.imagePath;
            lbAvatar.Text = Helper.GetInitials(GlobalSetting.Instance.FullName);

            lbCalendarDate.Text = DateTime.Now.ToString("yyyy/MM/dd");
            vmAttendanceDay.BindingContext = GlobalSetting.Instance.AttendanceDay;

            if (attendanceDayStatusFilter > 0)
                await LoadPageContentData(
                (AttendanceDayStatus)attendanceDayStatusFilter, userId, attenDayId);
            else
                await LoadPageContentData(
                (AttendanceDayStatus)attendanceDayStatusFilter, userId, attenDayId);

        }
        catch (Exception ex)
        {
            GlobalSetting.Instance.IsDataLoaded = false;
            _ = AppDialog.ToastUp("алдаа гарлаа", AppColor.Danger);
            Sentry.SentrySdk.CaptureException(ex);
        }
    }

    /// <summary>
    /// Admin load that reads the day id and date from the cached AttendanceDay, so that day must
    /// already be set. Without a positive filter it uses Requested.
    /// </summary>
    private async Task LoadPageContentForAdminAsync(int? userId, int? attendanceDayStatusFilter)
    {
        try
        {
            // A null userId makes this comparison false, so loading continues.
            if (userId <= 0)
                return;

            var user = (await GlobalSetting.Instance.Client.Users_GetByID(GlobalSetting.Instance.UserId))?.result;

            imgProfilePic.Source = user?.imagePath;
            lbAvatar.Text = Helper.GetInitials(GlobalSetting.Instance.FullName);

            int attenDayId = GlobalSetting.Instance.AttendanceDay.id;
            lbCalendarDate.Text = DateTime.Parse(GlobalSetting.Instance.AttendanceDay.attenDayDate).ToString("yyyy/MM/dd");
            vmAttendanceDay.BindingContext = GlobalSetting.Instance.AttendanceDay;

            if (attendanceDayStatusFilter > 0)
                await LoadPageContentData(
                (AttendanceDayStatus)attendanceDayStatusFilter, userId, attenDayId);
            else
                await LoadPageContentData(
                AttendanceDayStatus.Requested, userId, attenDayId);

        }
        catch (Exception ex)
        {
            GlobalSetting.Instance.IsDataLoaded = false;
            _ = AppDialog.ToastUp("алдаа гарлаа", AppColor.Danger);
            Sentry.SentrySdk.CaptureException(ex);
        }
    }

    /// <summary>
    /// Common final step for all loads. It looks up the status in _AttendanceStatus and asks a new
    /// AttendanceProvider to load the days. Then it toggles the company, remote and absent panels
    /// to match the status.
    /// </summary>
    private async Task LoadPageContentData(AttendanceDayStatus? status, int? userId = null, int? attenDayId = null)
    {
        try
        {
            if (GlobalSetting.Instance.UserEntId <= 0)
                return;

            vmAttendanceDay.BindingContext = GlobalSetting.Instance.AttendanceDay;


            // Takes the first entry whose Text contains the enum name. With no match it returns
            // before loading, and IsDataLoaded is left unchanged.
            var Status = _AttendanceStatus.Where(x => x.Text.Contains(status.ToString())).FirstOrDefault();
            if (Status == null)
                return;

            var attenStatusID = Status.Value;


            AttendanceProvider AttendProvider = new();

            // The own-day load runs only when both ids are null, and the admin load only when both
            // are set. If just one id is given, nothing is loaded, but IsDataLoaded is still set
            // to true. Both load the status asked for, the saved filter only when none is given.
            if(userId == null && attenDayId == null)
                AttendProvider.AttendanceDayLoad(status ?? AttendanceDayModel.AttenStatusFilter.GetSelectedFilter());
            else if (userId != null && attenDayId != null)
                AttendProvider.AttendanceDayLoad(userId, attenDayId, status ?? AttendanceDayModel.AttenStatusFilter.GetSelectedFilter());

            GlobalSetting.Instance.IsDataLoaded = true;


            // All three panels are hidden first so that only one can stay visible. A status
            // outside the cases below, such as All, leaves all three hidden.
            vmAttendanceDayCompany.IsVisible = false;
            vmAttendanceDayRemote.IsVisible = false;
            vmAttendanceDayAbsent.IsVisible = false;

            switch (status)
            {
                case AttendanceDayStatus.Registered:
                    // Day type 8 shows the remote panel; any other type shows the company panel.
                    if (GlobalSetting.Instance.AttendanceDay.attenDayType == 8)
                        vmAttendanceDayRemote.IsVisible = true;
                    else
                        vmAttendanceDayCompany.IsVisible = true;

                    break;

                // These five statuses all share the absent panel.
                case AttendanceDayStatus.Requested:
                case AttendanceDayStatus.Confirmed:
                case AttendanceDayStatus.Sent:
                case AttendanceDayStatus.Accepted:
                case AttendanceDayStatus.Rejected:
                     vmAttendanceDayAbsent.IsVisible = true;
                    break;
            }
        }
        catch (Exception ex)
        {
            // Unlike the outer loaders, this handler leaves IsDataLoaded as it was, so it can stay
            // true after an error in the panel step.
            _ = AppDialog.ToastUp("алдаа гарлаа LoadPageContentData", AppColor.Danger);
            Sentry.SentrySdk.CaptureException(ex);
        }
    }


}

/// <summary>
/// Plain holder of six settable properties, with CreationTime kept as a string rather than a date
/// type.
/// </summary>
public class ListHeader
{

    public int Id { get; set; }
   public string AllowanceType { get; set; }
   public string ApproveStatus { get; set; }
   public decimal Amount { get; set; }
   public string AllowanceNotes { get; set; }
   public string CreationTime { get; set; }
   
  
}
