/*
 * Covers the home screen and punching: punches with and without a photo, face punches with their
 * yes/no popup, offline sync, refresh with a virtual fence, activities, overtime, the base-date
 * rules and the locale lookup. Home sets up an activated kiosk, lets the test change the backend
 * store, downloads the employees and logs one in. It then waits until the home screen has loaded.
 * WebPunch builds punches as the backend would hold them, and Camera and TakePhoto act on the
 * camera pages.
 */
using Android.App;
using MiriRo.Controllers;
using MiriRo.Resources.LanguageResource;
using MiriRo.Server;
using MiriRo.ViewModels;
using MiriRo.Views;

namespace MiriRo.Tests;

public class Issue5Tests
{
    /// <summary>
    /// Builds an approved punch, already synced at its own time, with a fresh GUID.
    /// </summary>
    static Punch WebPunch(int employeeID, DateTime at) => new()
    {
        EmployeeID = employeeID, BaseDate = at.Date, EventDateTime = at, ApproveStatusID = 1, SyncGUID = Guid.NewGuid().ToString(), SyncDate = at
    };

    /// <summary>Activated kiosk, the store changed before the employees are downloaded, the employee on the home screen.</summary>
    internal static HomeViewModel Home(int employeeID, Action<Store> data = null, bool stayConnected = true)
    {
        // Clears the shared host log under its lock so Printed sees only this test's output.
        lock (HostScreen.Log) HostScreen.Log.Clear();
        TestApp.StartActivated();
        // The store is changed before the employee download, so the download and home screen see
        // the changes.
        data?.Invoke(TestApp.Store);
        Phone.Wait(EmployeeController.GetEmployees(true));
        TestApp.LogIn(employeeID, stayConnected);
        TestApp.WaitPage<HomePage>();
        var home = TestApp.ViewModel<HomeViewModel>();
        // AllowRegister together with a non-empty CurrentDay is the sign that home has loaded.
        TestApp.WaitFor(() => home.AllowRegister && home.CurrentDay != "", "home loaded");
        return home;
    }

    [Fact]
    public void HomeShowsTodaysPunchesPairedAndTheRule()
    {
        var today = DateTime.Today;
        var home = Home(102, s =>
        {
            // Every weekday uses rule 1, so the test does not depend on which day it runs.
            s.Schedules.First(x => x.EmployeeID == 102).Week = [1, 1, 1, 1, 1, 1, 1];
            // Punches at 00:30, 01:15 and 02:00 pair as 00:30–01:15, which is 45 minutes worked,
            // and 02:00 with no out yet.
            s.Punches.AddRange([WebPunch(102, today.AddHours(0.5)), WebPunch(102, today.AddHours(1.25)), WebPunch(102, today.AddHours(2))]);
        });

        TestApp.WaitFor(() => home.TimePairs.Count == 2 && !home.ShimTodayRule, "two pairs and the rule");
        Assert.Equal(("00:30", "01:15", "00:45"), (home.TimePairs[0].TextIn, home.TimePairs[0].TextOut, home.TimePairs[0].TextWorkedHours));
        Assert.Equal(("02:00", "__:__"), (home.TimePairs[1].TextIn, home.TimePairs[1].TextOut));
        Assert.False(home.ShowNoAttendances);
        // Rule 1's two spans, shown as the day's rule.
        Assert.Equal("08:00 - 12:00 / 13:00 - 17:00", home.TodayRule);
        Assert.Equal("Bruno Lima", home.Employee.FullName);
        Assert.Equal("Head office", home.Locale);
        Assert.Equal(LanguageResource.SyncOk, home.SyncStatus);
        Assert.True(home.ShowRegistryAttendance && home.ShowButtonMyAttendances);
    }

    [Fact]
    public void HomeShowsTodayOnceTheWebClosesTheOpenDay()
    {
        // A day opened two days ago at 09:00.
        var open = DateTime.Today.AddDays(-2).AddHours(9);
        var home = Home(101, s =>
        {
            // Sets rule 1 to end at 23:00 with no time allowed into the next day.
            var rule = s.RuleDays.First(r => r.PayrollRuleDayID == 1);
            (rule.Out2, rule.MaxTimeNextDay) = (TimeSpan.FromHours(23), TimeSpan.Zero);
            s.Schedules.First(x => x.EmployeeID == 101).Week = [1, 1, 1, 1, 1, 1, 1];
            var punchIn = WebPunch(101, open);
            // The web holds both the in and the out (18:00), while the local database holds only
            // the in under the same GUID, so the day is open locally until the web data closes it.
            s.Punches.AddRange([punchIn, WebPunch(101, open.AddHours(9))]);
            App.Database.SaveAttendance(new AttendanceModel { EmployeeID = 101, BaseDate = open.Date, EventDateTime = open, SyncGUID = punchIn.SyncGUID, SyncDate = open });
        });

        // The header shows today once the old day is closed.
        TestApp.WaitFor(() => home.CurrentDay == DateTime.Today.ToString("D", App.ActualCulture), "today in the header");
    }

    [Fact]
    public void PunchWithoutPhotoIsStoredAndUploaded()
    {
        // Employee 102's punch needs no photo, so the command registers it directly.
        var home = Home(102);

        Phone.Wait(home.RegisterAttendanceCommand.ExecuteAsync(null));

        TestApp.WaitFor(() => TestApp.Store.Punches.Count == 1, "punch uploaded");
        Assert.True(TestApp.Printed("popup", LanguageResource.PunchInSucess));
        var punch = TestApp.Store.Punches[0];
        Assert.Equal(102, punch.EmployeeID);
        // The punch carries the position the phone reported.
        Assert.Equal(-23.5505, punch.Latitude);
        // The local row is marked synced after the upload.
        Assert.NotNull(App.Database.GetAttendanceByGUID(punch.SyncGUID).SyncDate);
        TestApp.WaitFor(() => home.TimePairs.Count == 1, "punch shown");
    }

    /// <summary>Kept connected it goes back home; a kiosk shows the PIN screen, with no second login.</summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void PunchWithPhotoUploadsThePicture(bool stayConnected)
    {
        // Employee 101's punch goes through the camera page.
        var home = Home(101, stayConnected: stayConnected);

        Phone.Wait(home.RegisterAttendanceCommand.ExecuteAsync(null));
        TestApp.WaitPage<CameraPage>();
        // The shot is taken only once a camera is selected.
        TestApp.WaitFor(() => Camera().SelectedCamera != null, "camera");
        TakePhoto();

        // A kept-connected employee goes home after the shot; otherwise the kiosk goes back to the
        // PIN screen.
        if (stayConnected) TestApp.WaitPage<HomePage>(); else TestApp.WaitPage<PinPage>();
        // The photo leaves the employee's folder only after both the punch and the picture are
        // uploaded.
        TestApp.WaitFor(() => TestApp.Store.Pictures.Count == 1 && TestApp.Store.Punches.Count == 1
            && !FilesHelper.GetImages(FilesHelper.GetEmployeeFolder(101)).Any(), "punch and picture uploaded, then deleted");
        Assert.Equal(stayConnected ? typeof(HomePage) : typeof(PinPage), Phone.CurrentPage.GetType());
        var punch = TestApp.Store.Punches[0];
        // The picture is stored under the employee and the punch's GUID.
        Assert.True(TestApp.Store.Pictures.ContainsKey((101, punch.SyncGUID)));
        Assert.True(TestApp.Printed("popup", "Ana Souza"));
    }

    /// <summary>
    /// Starts with CameraPicture set to the given face image and optionally queues the answer to
    /// the confirmation popup; an empty queue accepts. It goes to the face page through the PIN
    /// page and waits for the location icon and a camera.
    /// </summary>
    static void FacePunch(string face, bool? answer = null)
    {
        lock (HostScreen.Log) HostScreen.Log.Clear();
        TestApp.StartActivated("CameraPicture=" + TestApp.Face(face));
        if (answer != null) HostScreen.Answers.Enqueue(answer.Value);
        TestApp.GoTo("//PinPage");
        TestApp.GoTo("BelsaTecPage");
        TestApp.WaitPage<BelsaTecPage>();
        TestApp.WaitFor(() => TestApp.ViewModel<BelsaTecViewModel>().LocaleIcon == (string)App.Current.Resources["IconLocation"]
            && Camera().SelectedCamera != null, "camera and GPS");
        // The local employee table is emptied just before the shot; the first case below still
        // stores a punch for employee 101.
        App.Database.DeleteAllEmployees();
        TakePhoto();
    }

    [Fact]
    public void APhotoInATempFolderBelongsToTheEmployeeOfItsSyncedPunch()
    {
        TestApp.StartLoggedIn(102);
        var punch = new AttendanceModel { EmployeeID = 102, BaseDate = DateTime.Today.AddDays(-2), EventDateTime = DateTime.Today.AddDays(-2).AddHours(8), SyncGUID = Guid.NewGuid().ToString(), SyncDate = DateTime.Now };
        App.Database.SaveAttendance(punch);
        // A photo in the Temp folder named by a synced punch's GUID maps to that punch's employee,
        // 102.
        Assert.Equal(102, EmployeeHelper.GetEmployeeIDByFolder($"/data/Temp/{punch.SyncGUID}.jpg"));
    }

    [Fact]
    public void FacePunchAsksWhoAndStoresOnYesOnly()
    {
        // No answer is queued, so the popup is accepted and the punch is stored as a facial one.
        FacePunch("ana");
        TestApp.WaitFor(() => TestApp.Store.Punches.Count == 1 && TestApp.Store.Pictures.Count == 1, "facial punch uploaded");
        Assert.Equal(101, TestApp.Store.Punches[0].EmployeeID);
        Assert.Equal((int)MiriRo.Enum.TWAuthentication.Facial, TestApp.Store.Punches[0].TWAuthenticationID);
        Assert.True(TestApp.Printed("popup answer", "Yes"));

        // Declining stores no punch; the extra upload shows nothing was left pending, and the face
        // folder holds no image.
        FacePunch("ana", false);
        TestApp.WaitFor(() => TestApp.ViewModel<BelsaTecViewModel>().AllowRegister && TestApp.Printed("popup answer", "No"), "declined");
        Phone.Wait(AttendanceController.UploadAttendancesAsync());
        Assert.Empty(TestApp.Store.Punches);
        Assert.Empty(FilesHelper.GetImages(FilesHelper.BelsaTecFolder()));

        // A face that matches nobody shows PhotoNotFound.
        FacePunch("stranger");
        TestApp.WaitFor(() => TestApp.Printed("popup", LanguageResource.PhotoNotFound), "face not found");
    }

    /// <summary>A shot that fails frees the button; a camera page shown again still punches.</summary>
    [Fact]
    public void CameraPunchesAfterAFailedShotAndAfterThePageCameBack()
    {
        var home = Home(101);
        Phone.Wait(home.RegisterAttendanceCommand.ExecuteAsync(null));
        var page = TestApp.WaitPage<CameraPage>();
        // The test waits until the camera can be used before the failing shot.
        TestApp.WaitFor(() => Camera().IsEnabled, "camera");

        // CameraPicture is pointed at a missing image so the shot fails; the view model must leave
        // its processing state.
        Preferences.Set("CameraPicture", TestApp.Face("missing"));
        TakePhoto();
        Assert.False(TestApp.ViewModel<CameraViewModel>().ProcessingPhoto);

        Preferences.Set("CameraPicture", TestApp.Face("ana"));
        // Pushing a page and popping it makes the same camera page appear again.
        Phone.Wait(Shell.Current.Navigation.PushAsync(new ContentPage()));
        Phone.Wait(Shell.Current.Navigation.PopAsync());
        // Same confirms that the same page instance came back rather than a new one.
        Assert.Same(page, Phone.CurrentPage);
        TestApp.WaitFor(() => Camera().IsEnabled, "camera enabled again");
        TakePhoto();
        TestApp.WaitPage<HomePage>();
        TestApp.WaitFor(() => TestApp.Store.Punches.Count == 1 && TestApp.Store.Pictures.Count == 1, "punch and picture uploaded");
    }

    /// <summary>A shot that fails frees the button; back from the settings the face page still asks and punches.</summary>
    [Fact]
    public void FacePunchesAfterAFailedShotAndAfterTheSettings()
    {
        lock (HostScreen.Log) HostScreen.Log.Clear();
        TestApp.StartActivated("CameraPicture=" + TestApp.Face("missing"));
        TestApp.GoTo("//PinPage");
        TestApp.GoTo("BelsaTecPage");
        var page = TestApp.WaitPage<BelsaTecPage>();
        var vm = TestApp.ViewModel<BelsaTecViewModel>();
        TestApp.WaitFor(() => vm.LocaleIcon == (string)App.Current.Resources["IconLocation"] && Camera().IsEnabled, "camera and GPS");

        TakePhoto();
        // After the failed shot, registering is allowed again and no photo is being processed.
        Assert.True(vm.AllowRegister && !vm.ProcessingPhoto);
        // The failed shot printed no FileNotFound error.
        Assert.False(TestApp.Printed("error", "FileNotFound"));

        Preferences.Set("CameraPicture", TestApp.Face("ana"));
        Phone.Wait(vm.OpenConfigCommand.ExecuteAsync(null));
        TestApp.WaitPage<ConfigPage>();
        // Going back from the settings returns to the same face page instance.
        TestApp.GoTo("..");
        Assert.Same(page, TestApp.WaitPage<BelsaTecPage>());
        TestApp.WaitFor(() => Camera().IsEnabled, "camera enabled again");
        TakePhoto();
        TestApp.WaitFor(() => TestApp.Store.Punches.Count == 1 && TestApp.Store.Pictures.Count == 1, "facial punch uploaded");
        Assert.Equal(101, TestApp.Store.Punches[0].EmployeeID);
    }

    [Fact]
    public void OfflinePunchIsKeptAndSyncedOnceLater()
    {
        // Not kept connected, so the punch ends on the PIN screen.
        var home = Home(102, stayConnected: false);
        var backend = AppConfig.URIServer;
        // Points the app at another address so the punch cannot reach the backend and stays
        // unsynced.
        AppConfig.URIServer = "http://127.0.0.1:9";

        Phone.Wait(home.RegisterAttendanceCommand.ExecuteAsync(null));
        TestApp.WaitPage<PinPage>();
        var row = Assert.Single(App.Database.GetAttendancesUnsync());
        Phone.Wait(AttendanceController.UploadAttendancesAsync());
        // An upload while the address is unreachable leaves the row unsynced.
        Assert.Single(App.Database.GetAttendancesUnsync());

        row.EventDateTime = row.EventDateTime.Value.AddMinutes(-3);
        App.Database.UpdateAttendance(row);
        var old = DateTime.Now.AddDays(-5);
        // An already-synced row five days old; it is gone after the uploads below.
        App.Database.SaveAttendance(new AttendanceModel { EmployeeID = 102, SyncGUID = "old", BaseDate = old.Date, EventDateTime = old, SyncDate = old });
        AppConfig.URIServer = backend;
        Phone.Wait(AttendanceController.UploadAttendancesAsync());
        // The second upload must not send the punch again; the store still holds a single punch.
        Phone.Wait(AttendanceController.UploadAttendancesAsync());

        var punch = Assert.Single(TestApp.Store.Punches);
        Assert.Equal(row.SyncGUID, punch.SyncGUID);
        // The stored punch is flagged as made offline.
        Assert.True(punch.Offline);
        Assert.Empty(App.Database.GetAttendancesUnsync());
        Assert.Null(App.Database.GetAttendanceByGUID("old"));
    }

    [Fact]
    public void RefreshShowsTheBackendsChangesAndTheFenceThenBlocksThePunch()
    {
        var home = Home(102);
        Assert.False(home.ShowButtonAddAllowance);
        // The backend now blocks punches outside the fence, moves every locale one degree of
        // latitude away and gives employee 102 rule 2 on every day.
        TestApp.Store.Equipments[0].BlockNotInVirtualFence = true;
        TestApp.Store.Locales.ForEach(l => l.Latitude += 1);
        TestApp.Store.Schedules.First(x => x.EmployeeID == 102).Week = [2, 2, 2, 2, 2, 2, 2];

        Phone.Wait(home.RefreshCommand.ExecuteAsync(null));

        // After the refresh the position matches no fence, and the allowance button appears.
        TestApp.WaitFor(() => home.Locale == LanguageResource.VirtualFenceNotFound && home.ShowButtonAddAllowance, "refreshed screen");
        Assert.True(App.ActivationDetails.BlockNotInVirtualFence);
        Assert.False(home.IsRefreshing);
        Phone.Wait(home.RefreshLocaleCommand.ExecuteAsync(null));
        // Refreshing the locale with the block on shows that the fence is mandatory.
        TestApp.WaitFor(() => home.Locale == LanguageResource.VirtualFenceMandatory, "fence mandatory");
        Phone.Wait(home.RefreshRuledayCommand.ExecuteAsync(null));
        // Rule 2 has a single span.
        TestApp.WaitFor(() => home.TodayRule == "08:00 - 12:00", "new rule");

        Phone.Wait(home.RegisterAttendanceCommand.ExecuteAsync(null));
        TestApp.WaitFor(() => TestApp.Printed("popup", LanguageResource.VirtualFenceMandatory), "fence popup");
        // The punch is refused with the fence popup, and nothing is stored locally.
        Assert.Empty(App.Database.GetAllAttendances());
    }

    [Fact]
    public void ActivityStartsFromTheListAndEndsWithComments()
    {
        var home = Home(101);

        Phone.Wait(home.OpenActivitiesCommand.ExecuteAsync(null));
        TestApp.WaitPage<ActivityListPage>();
        var list = TestApp.ViewModel<ActivityListViewModel>();
        TestApp.WaitFor(() => list.Activities.Count == 1, "activities");
        // Selecting an activity and running the selection command opens its page.
        list.SelectedActivity = list.Activities[0];
        Phone.Wait(list.SelectionChangedCommand.ExecuteAsync(null));
        TestApp.WaitPage<ActivityPage>();
        var activity = TestApp.ViewModel<ActivityViewModel>();
        Assert.Equal("Oven maintenance", activity.Activity.Title);
        Assert.False(activity.IsRunning);

        Phone.Wait(activity.StartCommand.ExecuteAsync(null));
        TestApp.WaitPage<HomePage>();
        home = TestApp.ViewModel<HomeViewModel>();
        // The activity log is open locally and already uploaded.
        TestApp.WaitFor(() => home.HasActivityRunning && App.Database.GetActivitylogOpen(101)?.SyncDate != null, "activity running and uploaded");
        // The backend's log has no end time while the activity runs.
        Assert.Null(TestApp.Store.ActivityLogs[0].EndTime);

        Phone.Wait(home.ActivityRunningCommand.ExecuteAsync(null));
        Assert.True(TestApp.WaitPage<ActivityPage>().BindingContext is ActivityViewModel { IsRunning: true });
        // Pausing asks for comments, and confirming them ends the activity.
        Phone.Wait(TestApp.ViewModel<ActivityViewModel>().PauseCommand.ExecuteAsync(null));
        var pause = TestApp.WaitPage<ActivityPausePage>();
        pause.FindByName<Editor>("txtComments").Text = "Both ovens cleaned";
        ((IButtonController)pause.FindByName<Button>("btnConfirm")).SendClicked();

        TestApp.WaitPage<HomePage>();
        TestApp.WaitFor(() => TestApp.Store.ActivityLogs.Single().EndTime != null, "activity ended");
        Assert.Equal("Both ovens cleaned", TestApp.Store.ActivityLogs[0].Comments);
        // Once ended, employee 101 has no open activity log.
        Assert.Null(App.Database.GetActivitylogOpen(101));
    }

    [Fact]
    public void PendingOvertimeLeadsToItsRequisitionAndTheBannerClears()
    {
        var yesterday = DateTime.Today.AddDays(-1);
        var home = Home(101, s =>
        {
            s.Schedules.First(x => x.EmployeeID == 101).Week = [1, 1, 1, 1, 1, 1, 1];
            // Yesterday from 08:00 to 18:00 is 10 hours against the 8 of rule 1 (08:00–12:00 and
            // 13:00–17:00), giving the 2.0 hours of overtime checked below.
            s.Punches.AddRange([WebPunch(101, yesterday.AddHours(8)), WebPunch(101, yesterday.AddHours(18))]);
        });
        TestApp.WaitFor(() => home.HasOverTimePending, "overtime banner");

        // With overtime pending, the punch button shows an alert and opens the requisition instead
        // of punching.
        Phone.Wait(home.RegisterAttendanceCommand.ExecuteAsync(null));
        TestApp.WaitPage<OverTimeRequisitionPage>();
        Assert.True(TestApp.Printed("alert", LanguageResource.NotificationPendingOverTime));
        var overtime = TestApp.ViewModel<OverTimeRequisitionViewModel>();
        Assert.Equal((yesterday, 2.0), (overtime.LastOvertime.BaseDate.Value, overtime.LastOvertime.OverTime));
        overtime.WorkerReason = "Oven broke down";
        Phone.Wait(overtime.SendCommand.ExecuteAsync(null));

        TestApp.WaitPage<HomePage>();
        var sent = Assert.Single(TestApp.Store.Overtimes);
        Assert.Equal((yesterday, 2.0, "Oven broke down"), (sent.BaseDate, sent.OvertimeRequested, sent.WorkerReason));
        TestApp.WaitFor(() => !home.HasOverTimePending, "banner cleared");
        // No punch for today reached the store, because the button led to the requisition.
        Assert.Empty(TestApp.Store.Punches.Where(p => p.BaseDate == DateTime.Today));
    }

    [Fact]
    public void PunchBaseDateIsYesterdayUntilTheCutoffAndAnOpenDayIsReported()
    {
        TestApp.StartActivated();
        Settings.LoadEmployeeSettings(101);
        var schedule = TestApp.Store.Schedules.First(x => x.EmployeeID == 101);
        var (varied, fixedRule) = (TestApp.Store.RuleDays.First(r => r.PayrollRuleDayID == 4), TestApp.Store.RuleDays.First(r => r.PayrollRuleDayID == 1));
        // Reloads the rule days from the store and computes the employee's current attendance, so
        // each change to the store is seen.
        ActualAttendanceModel Actual()
        {
            Phone.Wait(RuleDayController.GetRuleDaysAsync(101, true));
            return Phone.Wait(AttendanceHelper.GetActualAttendanceAsync(101));
        }
        var (today, yesterday, now) = (DateTime.Today, DateTime.Today.AddDays(-1), DateTime.Now.TimeOfDay);

        schedule.Week = [4, 4, 4, 4, 4, 4, 4];
        // With rule 4 allowing one hour past the current time into the next day, the punch belongs
        // to yesterday; with zero it belongs to today.
        varied.MaxTimeNextDay = now + TimeSpan.FromHours(1);
        Assert.Equal(yesterday, Actual().BaseDate);
        varied.MaxTimeNextDay = TimeSpan.Zero;
        Assert.Equal(today, Actual().BaseDate);

        schedule.Week = [1, 1, 1, 1, 1, 1, 1];
        // Moves rule 1's end past midnight relative to now, which makes yesterday the base date;
        // the reset on the next line gives today again.
        fixedRule.Out2 = now + TimeSpan.FromHours(21);
        Assert.Equal(yesterday, Actual().BaseDate);
        (fixedRule.Out2, fixedRule.MaxTimeNextDay) = (TimeSpan.FromHours(23), TimeSpan.Zero);
        Assert.Equal(today, Actual().BaseDate);

        var open = today.AddDays(-2).AddHours(9);
        // An in-only punch two days ago, never synced, is reported as an open attendance with its
        // own date.
        App.Database.SaveAttendance(new AttendanceModel { EmployeeID = 101, SyncGUID = "open", BaseDate = open.Date, EventDateTime = open });
        var actual = Actual();
        Assert.Equal((open.Date, true), (actual.BaseDate, actual.OpenAttendance));
    }

    [Fact]
    public void LocaleIsTheNearestFenceHoldingThePosition()
    {
        TestApp.StartActivated();
        // Returns the locale name for a position, or null when no locale is found.
        string At(double lat, double lon, bool problem = false) =>
            Phone.Wait(LocaleHelper.GetLocaleAsync(new GeolocationModel { Latitude = lat, Longitude = lon, HasProblem = problem }))?.Locale;

        // Two positions are tried near both fences: Head office is the exact point, and Downtown
        // shop wins where it is the nearer fence.
        Assert.Equal("Head office", At(-23.5505, -46.6333));
        Assert.Equal("Downtown shop", At(-23.5503, -46.6342));
        Assert.Equal("Head office", At(-23.5505, -46.6320));
        // A position farther east holds no fence, and a position flagged with a problem gives no
        // locale even at Head office.
        Assert.Null(At(-23.5505, -46.6300));
        Assert.Null(At(-23.5505, -46.6333, problem: true));
    }

    /// <summary>
    /// Single throws unless the current page holds exactly one camera view.
    /// </summary>
    static CommunityToolkit.Maui.Views.CameraView Camera() =>
        Phone.CurrentPage.GetVisualTreeDescendants().OfType<CommunityToolkit.Maui.Views.CameraView>().Single();

    /// <summary>
    /// The camera pages are expected to hold a single button, the shutter; Single throws otherwise.
    /// </summary>
    static void TakePhoto() =>
        ((IButtonController)Phone.CurrentPage.GetVisualTreeDescendants().OfType<Button>().Single()).SendClicked();
}
