using Android.App;
using MiriRo.Controllers;
using MiriRo.Resources.LanguageResource;
using MiriRo.Server;
using MiriRo.ViewModels;
using MiriRo.Views;

namespace MiriRo.Tests;

public class Issue5Tests : IDisposable
{
    public void Dispose() { lock (HostScreen.Log) File.WriteAllLines("/tmp/i5/" + Guid.NewGuid().ToString("N")[..6] + ".log", HostScreen.Log); }

    static Punch WebPunch(int employeeID, DateTime at) => new()
    {
        EmployeeID = employeeID, BaseDate = at.Date, EventDateTime = at, ApproveStatusID = 1, SyncGUID = Guid.NewGuid().ToString(), SyncDate = at
    };

    /// <summary>Activated kiosk, the store changed before the employees are downloaded, the employee on the home screen.</summary>
    static HomeViewModel Home(int employeeID, Action<Store> data = null, bool stayConnected = true, params string[] settings)
    {
        TestApp.StartActivated(settings);
        data?.Invoke(TestApp.Store);
        Phone.Wait(EmployeeController.GetEmployees(true));
        Settings.LoadEmployeeSettings(employeeID);
        Settings.StayConnected = stayConnected;
        TestApp.GoTo("//HomePage");
        TestApp.WaitPage<HomePage>();
        var home = TestApp.ViewModel<HomeViewModel>();
        TestApp.WaitFor(() => home.AllowRegister && !home.ShimTodayRule && home.CurrentDay != "", "home loaded");
        return home;
    }

    [Fact]
    public void HomeShowsTodaysPunchesPairedAndTheRule()
    {
        var today = DateTime.Today;
        var home = Home(102, s =>
        {
            s.Schedules.First(x => x.EmployeeID == 102).Week = [1, 1, 1, 1, 1, 1, 1];
            s.Punches.AddRange([WebPunch(102, today.AddHours(0.5)), WebPunch(102, today.AddHours(1.25)), WebPunch(102, today.AddHours(2))]);
        });

        TestApp.WaitFor(() => home.TimePairs.Count == 2, "two pairs");
        Assert.Equal(("00:30", "01:15", "00:45"), (home.TimePairs[0].TextIn, home.TimePairs[0].TextOut, home.TimePairs[0].TextWorkedHours));
        Assert.Equal(("02:00", "__:__"), (home.TimePairs[1].TextIn, home.TimePairs[1].TextOut));
        Assert.False(home.ShowNoAttendances);
        Assert.Equal("08:00 - 12:00 / 13:00 - 17:00", home.TodayRule);
        Assert.Equal("Bruno Lima", home.Employee.FullName);
        Assert.Equal("Head office", home.Locale);
        Assert.Equal(LanguageResource.SyncOk, home.SyncStatus);
        Assert.True(home.ShowRegistryAttendance && home.ShowButtonMyAttendances);
    }

    [Fact]
    public void PunchWithoutPhotoIsStoredAndUploaded()
    {
        var home = Home(102);

        Phone.Wait(home.RegisterAttendanceCommand.ExecuteAsync(null));

        TestApp.WaitFor(() => TestApp.Store.Punches.Count == 1, "punch uploaded");
        Assert.True(TestApp.Printed("popup", LanguageResource.PunchInSucess));
        var punch = TestApp.Store.Punches[0];
        Assert.Equal(102, punch.EmployeeID);
        Assert.Equal(-23.5505, punch.Latitude);
        Assert.NotNull(App.Database.GetAttendanceByGUID(punch.SyncGUID).SyncDate);
        TestApp.WaitFor(() => home.TimePairs.Count == 1, "punch shown");
    }
}
