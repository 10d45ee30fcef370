/*
 * Runs two backend checks through the app's controllers. In the first, a punch is uploaded, marked
 * unsent and uploaded again; it is stored once and comes back in the web listing for its day. In
 * the second, a forged activation token makes the employee download fail.
 */
using Android.App;
using MiriRo.Controllers;

namespace MiriRo.Tests;

/// <summary>Issue 3: the backend stand-in, through the app's own RestService and controllers.</summary>
public class Issue3Tests
{
    [Fact]
    public void APunchSentTwiceIsStoredOnceAndListedForItsDay()
    {
        TestApp.StartActivated();
        // Loads employee 103 into Settings before the punch is registered for that employee.
        Settings.LoadEmployeeSettings(103);
        var now = DateTime.Now;
        var punch = new AttendanceModel
        {
            EmployeeID = 103, BaseDate = now.Date, EventDateTime = now, SyncGUID = Guid.NewGuid().ToString(),
            ApproveStatusID = 3, Latitude = -23.5505, Longitude = -46.6333, Accuracy = 10
        };
        Assert.True(AttendanceController.RegistryAttendance(punch, new GeolocationModel(), new AddressModel()).IsSuccess);

        Phone.Wait(AttendanceController.UploadAttendancesAsync());
        var sent = App.Database.GetAttendanceByGUID(punch.SyncGUID);
        // Clearing SyncDate makes the row look unsent again, so the next upload resends the same
        // SyncGUID.
        sent.SyncDate = null;
        App.Database.UpdateAttendance(sent);
        Phone.Wait(AttendanceController.UploadAttendancesAsync());

        var stored = Assert.Single(TestApp.Store.Punches);
        // The punch was sent with ApproveStatusID 3 but is stored with 1, so the stored status
        // does not come from the sent value.
        Assert.Equal(1, stored.ApproveStatusID);

        // Removes the local row so that only the web download can bring it back.
        App.Database.DeleteAttendance(App.Database.GetAttendanceByGUID(punch.SyncGUID));
        Phone.Wait(AttendanceController.GetWebAttendancesAsync(103, now.Date));
        var listed = Assert.Single(App.Database.GetAttendances(103, now.Date));
        // The listed row carries the backend's register ID and the original GUID.
        Assert.Equal((stored.AttendanceRegisterID, punch.SyncGUID), (listed.AttendanceRegisterID, listed.SyncGUID));
    }

    [Fact]
    public void CallsWithoutAnActivationTokenAreRefused()
    {
        TestApp.StartActivated();
        App.ActivationDetails.Token = "forged";

        Phone.Wait(EmployeeController.GetEmployees(true));

        // The expiry stays at DateTime.MinValue because the refused download never set it.
        Assert.Equal(DateTime.MinValue, Settings.DownloadEmployeesExpiresIn);
    }
}
