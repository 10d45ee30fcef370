/*
 * Drives the app's attendance screens end to end through the test host. Each test logs in as
 * employee 101, seeds punches, justifications, comp-time events or log book state into
 * TestApp.Store, opens a page, runs view-model commands, and then waits for the resulting page,
 * popup or snackbar. The static helpers create punches dated yesterday by default, open a day page
 * once its punches have loaded, and look up a loaded punch by id. Seeding has to happen before the
 * page that reads it loads. The pull-to-refresh test shows this: an event added later only appears
 * after a refresh.
 */
using Android.App;
using Microsoft.Extensions.DependencyInjection;
using MiriRo.Controllers;
using MiriRo.Resources.LanguageResource;
using MiriRo.Server;
using MiriRo.ViewModels;
using MiriRo.Views;

namespace MiriRo.Tests;

public class Issue6Tests
{
    /// <summary>
    /// Midnight of the day before today. It is the default day for seeded punches and the day most
    /// tests open.
    /// </summary>
    static readonly DateTime Yesterday = DateTime.Today.AddDays(-1);

    /// <summary>
    /// Writes a punch straight into the store. status becomes ApproveStatusID and hour is added to
    /// the day's midnight, so AddPunch(2, 12) is a 12:00 punch yesterday. Only status 2 gets a
    /// worker reason, which the day-page test expects to see rendered.
    /// </summary>
    static Punch AddPunch(int status, int hour, int employeeID = 101, DateTime? day = null)
    {
        var p = new Punch
        {
            AttendanceRegisterID = TestApp.Store.NextId(), CompanyID = 1, EmployeeID = employeeID, ApproveStatusID = status,
            BaseDate = day ?? Yesterday, EventDateTime = (day ?? Yesterday).AddHours(hour), SyncGUID = Guid.NewGuid().ToString(),
            WorkerReason = status == 2 ? "Forgot to punch" : null,
        };
        // The instance added here is returned, and tests later read its ApproveStatusID to see
        // what the actions did to the stored punch.
        TestApp.Store.Punches.Add(p);
        return p;
    }

    /// <summary>
    /// Opens the day page for the given date. It only works for a day with at least one seeded
    /// punch, because it waits for a non-empty event list.
    /// </summary>
    static AttendanceDayPage OpenDay(DateTime day)
    {
        TestApp.GoTo("AttendanceDayPage", new Dictionary<string, object> { ["BaseDate"] = day });
        var page = TestApp.WaitPage<AttendanceDayPage>();
        // Waiting on IsRefreshing alone could pass before the load starts, so the check also
        // requires loaded events.
        TestApp.WaitFor(() => !TestApp.ViewModel<AttendanceDayViewModel>().IsRefreshing && TestApp.ViewModel<AttendanceDayViewModel>().GroupedAttendance.Events.Count > 0, "the day's punches");
        return page;
    }

    /// <summary>
    /// Returns null once the punch has gone from the day's list, which the deletion check relies
    /// on.
    /// </summary>
    static AttendanceModel Event(int id) => TestApp.ViewModel<AttendanceDayViewModel>().GroupedAttendance.Events.FirstOrDefault(e => e.AttendanceRegisterID == id);

    /// <summary>
    /// Reuses the home start-up from Issue5Tests with a store tweak that sets DenyManual on
    /// employee 101. Both manual-attendance tests then expect AllowEdit to be false.
    /// </summary>
    static void StartWithoutManualAttendance() =>
        Issue5Tests.Home(101, s => s.Employees.Single(e => e.EmployeeID == 101).DenyManual = true);

    /// <summary>
    /// Substring match on the last popup, so callers can pass just part of a message.
    /// </summary>
    static void Popup(string text) => TestApp.WaitFor(() => HostScreen.LastPopup?.Contains(text) == true, $"popup '{text}'");

    [Fact]
    public void MyAttendancesGroupThirtyTwoDaysNewestFirstAndOpenADay()
    {
        TestApp.StartLoggedIn(101);
        // Yesterday's punches are added out of order (17 then 8), and a third is placed 40 days
        // back, outside the list's window.
        AddPunch(1, 17);
        AddPunch(1, 8);
        AddPunch(1, 9, day: DateTime.Today.AddDays(-40));

        TestApp.GoTo("AttendancesListPage");
        var page = TestApp.WaitPage<AttendancesListPage>();
        var vm = TestApp.ViewModel<AttendancesListViewModel>();
        // 32 groups: today plus the 31 days before it, newest first.
        TestApp.WaitFor(() => vm.GroupedAttendances.Count == 32, "32 days");

        Assert.Equal(DateTime.Today, vm.GroupedAttendances[0].BaseDate);
        Assert.Equal(DateTime.Today.AddDays(-31), vm.GroupedAttendances[31].BaseDate);
        // Within a day the events come sorted by time: 8 before 17, despite the insertion order.
        Assert.Equal([8, 17], vm.GroupedAttendances[1].Events.Select(e => e.EventDateTime.Value.Hour));
        Assert.DoesNotContain(vm.GroupedAttendances, g => g.BaseDate < DateTime.Today.AddDays(-31));

        // Depends on the page layout: a RefreshView whose content is the CollectionView.
        var list = (CollectionView)((RefreshView)page.Content).Content;
        list.SelectedItem = vm.GroupedAttendances[1];
        TestApp.WaitPage<AttendanceDayPage>();
        Assert.Equal(Yesterday, TestApp.ViewModel<AttendanceDayViewModel>().BaseDate);
        // Selection is cleared after navigating, so the same day can be chosen again.
        Assert.Null(vm.SelectedDate);
    }

    [Fact]
    public void ADayShowsItsPunchesAndJustifications()
    {
        TestApp.StartLoggedIn(101);
        AddPunch(1, 8);
        AddPunch(2, 12);
        TestApp.Store.Allowances.Add(new Allowance { AllowanceRequestID = 9, EmployeeID = 101, BaseDate = Yesterday, ApproveStatusID = 2, AllowanceType = "Medical", AllowanceNotes = "Dentist" });

        var page = OpenDay(Yesterday);
        var vm = TestApp.ViewModel<AttendanceDayViewModel>();
        // Justifications load separately from the punches, so the test waits for ShowAllowances on
        // its own.
        TestApp.WaitFor(() => vm.ShowAllowances, "the justifications");

        Assert.Equal([1, 2], vm.GroupedAttendance.Events.Select(e => e.ApproveStatusID));
        Assert.Equal("Dentist", Assert.Single(vm.AllowanceRequests).AllowanceNotes);
        Assert.True(vm.EnableAddAttendances);

        // Builds one row from the list's item template and binds it. This reads the row's label
        // texts without relying on the list realizing its rows.
        string[] Shown(ItemsView view, object item)
        {
            var row = (View)view.ItemTemplate.CreateContent();
            row.BindingContext = item;
            return row.GetVisualTreeDescendants().OfType<Label>().Select(l => l.Text).ToArray();
        }
        // In tree order, the first CollectionView lists the punches and the second lists the
        // justifications.
        var views = page.GetVisualTreeDescendants().OfType<CollectionView>().ToList();
        Assert.Contains("08:00", Shown(views[0], vm.GroupedAttendance.Events[0]));
        Assert.Contains("Forgot to punch", Shown(views[0], vm.GroupedAttendance.Events[1]));
        Assert.Contains("Medical", Shown(views[1], vm.AllowanceRequests[0]));

        // The open command reads SelectedAllowanceRequest, so it is set first.
        vm.SelectedAllowanceRequest = vm.AllowanceRequests[0];
        Phone.Wait(vm.OpenViewAllowanceCommand.ExecuteAsync(null));
        TestApp.WaitPage<AllowanceViewPage>();
    }

    [Fact]
    public void APunchIsDiscardedUndoneAndARequestCancelled()
    {
        TestApp.StartLoggedIn(101);
        var automatic = AddPunch(1, 8);
        var pending = AddPunch(2, 12);
        OpenDay(Yesterday);

        // Opens the event page for a punch, runs its action, and waits until the day page is back
        // with the given snackbar and the refresh has finished. What the action does depends on
        // the punch's state.
        void Act(AttendanceModel a, string snackbar)
        {
            var day = TestApp.ViewModel<AttendanceDayViewModel>();
            Phone.Wait(day.OpenEventCommand.ExecuteAsync(a));
            TestApp.WaitPage<AttendanceEventPage>();
            Phone.Wait(TestApp.ViewModel<AttendanceEventViewModel>().ActionCommand.ExecuteAsync(null));
            TestApp.WaitPage<AttendanceDayPage>();
            TestApp.WaitFor(() => HostScreen.LastSnackbar == snackbar && !day.IsRefreshing, snackbar);
        }

        // A status 1 punch is discarded: its status becomes 6 and it gains a DateDiscarded.
        Act(Event(automatic.AttendanceRegisterID), "Marcação desconsiderada");
        Assert.Equal(6, automatic.ApproveStatusID);
        Assert.NotNull(Event(automatic.AttendanceRegisterID).DateDiscarded);

        // The same action on the discarded punch returns it to status 1.
        Act(Event(automatic.AttendanceRegisterID), "Marcação retornada");
        Assert.Equal(1, automatic.ApproveStatusID);
        Assert.Equal(1, Event(automatic.AttendanceRegisterID).ApproveStatusID);

        // A status 2 punch is not marked; it is removed from the store and from the day.
        Act(Event(pending.AttendanceRegisterID), "Marcação desconsiderada");
        Assert.DoesNotContain(pending, TestApp.Store.Punches);
        Assert.Null(Event(pending.AttendanceRegisterID));
    }

    [Fact]
    public void APunchChangeIsRefusedByPolicyOrByTheServer()
    {
        TestApp.StartLoggedIn(101);
        // Status 3 leaves the action disabled. Id 77 is not in the store, so its action reaches
        // the server and is refused.
        var approved = new AttendanceModel { AttendanceRegisterID = 1, EmployeeID = 101, ApproveStatusID = 3 };
        var gone = new AttendanceModel { AttendanceRegisterID = 77, EmployeeID = 101, ApproveStatusID = 1, EventDateTime = Yesterday };

        TestApp.GoTo("AttendanceEventPage", new Dictionary<string, object> { ["Attendance"] = approved });
        TestApp.WaitPage<AttendanceEventPage>();
        Assert.False(TestApp.ViewModel<AttendanceEventViewModel>().ActionIsEnable);

        TestApp.GoTo("AttendanceEventPage", new Dictionary<string, object> { ["Attendance"] = gone });
        var vm = TestApp.ViewModel<AttendanceEventViewModel>();
        Phone.Wait(vm.ActionCommand.ExecuteAsync(null));
        Popup("This punch does not exist.");
        // The refusal keeps the same event page and view model.
        Assert.Same(vm, TestApp.ViewModel<AttendanceEventViewModel>());

        // With manual attendance turned off, the action is disabled even for status 1.
        Settings.AllowManualAttendance = false;
        TestApp.GoTo("AttendanceEventPage", new Dictionary<string, object> { ["Attendance"] = new AttendanceModel { ApproveStatusID = 1 } });
        Assert.False(TestApp.ViewModel<AttendanceEventViewModel>().ActionIsEnable);
    }

    [Fact]
    public void AnAddedTimeIsValidatedThenRequestedAsPending()
    {
        TestApp.StartLoggedIn(101);
        AddPunch(1, 8);
        OpenDay(Yesterday);
        Phone.Wait(TestApp.ViewModel<AttendanceDayViewModel>().AddTimeCommand.ExecuteAsync(null));
        TestApp.WaitPage<AttendanceRequestPage>();
        var vm = TestApp.ViewModel<AttendanceRequestViewModel>();
        Assert.True(vm.ShowDawn);
        // Three reasons; index 2 requires a written reason and index 0 is a fixed one.
        Assert.Equal(3, vm.RequestReason.Count);

        void Refused(string text)
        {
            Phone.Wait(vm.AddRequestCommand.ExecuteAsync(null));
            Popup(text);
        }

        // Validation order: missing reason, then a too short written reason ("late"), then a time
        // that does not parse ("8h30"), then a future time.
        Refused(LanguageResource.RequestAttendanceReasonEmpty);
        vm.SelectedReason = vm.RequestReason[2];
        vm.WorkerReason = "late";
        Refused(LanguageResource.RequestAttendanceReasonMinLength);
        vm.SelectedReason = vm.RequestReason[0];
        vm.TimeText = "8h30";
        Refused(LanguageResource.RequestAttendanceTimeEmpty);
        vm.TimeText = "23:59";
        vm.IsDawn = true;
        // With IsDawn set, 23:59 is refused as future, while 13:30 without it is accepted below.
        Refused(LanguageResource.RequestAttendanceTimeFuture1);
        // No refused attempt stored a punch; only the seeded one remains.
        Assert.Single(TestApp.Store.Punches);

        vm.IsDawn = false;
        vm.TimeText = "13:30";
        Phone.Wait(vm.AddRequestCommand.ExecuteAsync(null));
        TestApp.WaitPage<AttendanceDayPage>();
        var p = TestApp.Store.Punches.Single(x => x.ApproveStatusID == 2);
        // 13:30 on yesterday, which is Yesterday plus 13.5 hours. The stored worker reason is the
        // text of the chosen fixed reason.
        Assert.Equal(Yesterday.AddHours(13.5), p.EventDateTime);
        Assert.Equal(LanguageResource.RequestAttendanceReason1, p.WorkerReason);
        Assert.Equal(LanguageResource.RequestAttendanceConfirmation, HostScreen.LastSnackbar);
        TestApp.WaitFor(() => Event(p.AttendanceRegisterID)?.ApproveStatusID == 2, "the pending request in the day");
    }

    [Fact]
    public void RequestAttendancePageShowsTheViewModelsPopupsAndKeepsManualAttendanceOff()
    {
        StartWithoutManualAttendance();
        // The page is resolved from the container and its BindingContext is the view model.
        // TimeCardItem is set before the push so the page has a day.
        var page = Phone.Services.GetRequiredService<RequestAttendancePage>();
        var vm = (RequestAttendanceViewModel)page.BindingContext;
        vm.TimeCardItem = new TimeCardItemModel { BaseDate = Yesterday };
        Phone.Wait(Shell.Current.Navigation.PushAsync(page));
        TestApp.WaitFor(() => vm.RequestReason.Count == 3, "the reasons");
        Assert.False(vm.AllowEdit);

        Phone.Wait(vm.AddRequestCommand.ExecuteAsync(null));
        Popup(LanguageResource.RequestAttendanceReasonEmpty);
        Assert.False(vm.AllowEdit);

        // The page goes under another one and comes back: its popups still show.
        Phone.Wait(Shell.Current.Navigation.PushAsync(new ContentPage()));
        Phone.Wait(Shell.Current.Navigation.PopAsync());
        // A popup after coming back proves the view model's popups are still wired to the page.
        vm.SelectedReason = vm.RequestReason[0];
        Phone.Wait(vm.AddRequestCommand.ExecuteAsync(null));
        Popup(LanguageResource.RequestAttendanceTimeEmpty);
    }

    [Fact]
    public void AnAddedTimeStaysLockedWhenManualAttendanceIsOff()
    {
        StartWithoutManualAttendance();
        TestApp.GoTo("AttendanceRequestPage", new Dictionary<string, object> { ["BaseDate"] = Yesterday });
        TestApp.WaitPage<AttendanceRequestPage>();
        var vm = TestApp.ViewModel<AttendanceRequestViewModel>();
        Assert.False(vm.AllowEdit);

        Phone.Wait(vm.AddRequestCommand.ExecuteAsync(null));
        Popup(LanguageResource.RequestAttendanceReasonEmpty);
        Assert.False(vm.AllowEdit);
    }

    [Fact]
    public void CompTimeEventsShowTheRunningBalanceAndReloadOnPull()
    {
        TestApp.StartLoggedIn(101);
        // The list view model is loaded before its command opens the events page.
        var list = Phone.Services.GetRequiredService<TimeCardListViewModel>();
        Phone.Wait(list.LoadData());
        Phone.Wait(list.OpenComptimeEventsCommand.ExecuteAsync(null));
        var page = TestApp.WaitPage<ComptimeEventsPage>();
        var vm = TestApp.ViewModel<ComptimeEventsViewModel>();
        // Depends on the page layout: the RefreshView is the Grid's second child.
        var pull = (RefreshView)((Grid)page.Content).Children[1];
        TestApp.WaitFor(() => vm.CompTimeEvents.Count == 3 && !pull.IsRefreshing, "the events");

        // Each event carries a running balance. The overall balance matches the first one, 0.25.
        Assert.Equal([0.25m, -1.5m, 2.5m], vm.CompTimeEvents.Select(e => (decimal)e.Balance));
        Assert.Equal(0.25, (double)vm.CompTime.Balance, 3);

        TestApp.Store.CompTimeEvents.Add(new CompTimeEvent { CompTimeEventID = 5, EmployeeID = 101, BaseDate = DateTime.Today, CompTime = 1 });
        // Setting IsRefreshing stands in for a pull gesture and reloads, picking up the event
        // added after the first load.
        pull.IsRefreshing = true;
        TestApp.WaitFor(() => vm.CompTimeEvents.Count == 4, "the pulled events");
    }

    [Fact]
    public void CompTimeEventsFromALaterStartDateAreFetchedAnew()
    {
        TestApp.StartLoggedIn(101);
        // A later start date returns nothing, so the second call is not served from the first
        // call's results.
        Assert.NotEmpty(Phone.Wait(CompTimeController.GetCompTimeEvents(101, DateTime.Today.AddYears(-1))));
        Assert.Empty(Phone.Wait(CompTimeController.GetCompTimeEvents(101, DateTime.Today.AddDays(1))));
    }

    [Fact]
    public void LogBookRefusesShortNotesAndSavesOthers()
    {
        TestApp.StartLoggedIn(101);
        TestApp.GoTo("LogBookPage");
        TestApp.WaitPage<LogBookPage>();
        var vm = TestApp.ViewModel<LogBookViewModel>();
        // The note starts as an empty string, not null.
        Assert.Equal("", vm.LogBookOBS);

        vm.LogBookOBS = "short";
        Phone.Wait(vm.IncludeCommand.ExecuteAsync(null));
        Popup(LanguageResource.LogBookMinCharacter);
        // A note below the minimum length is refused before anything is stored.
        Assert.Empty(TestApp.Store.LogBooks);

        vm.LogBookOBS = "Counted the stock in aisle 4";
        Phone.Wait(vm.IncludeCommand.ExecuteAsync(null));
        TestApp.WaitFor(() => HostScreen.LastSnackbar == LanguageResource.LogBookSaved, "saved");
        var entry = Assert.Single(TestApp.Store.LogBooks);
        // The saved entry holds the employee, today's date and the exact text.
        Assert.Equal((101, DateTime.Today, "Counted the stock in aisle 4"), (entry.EmployeeID, entry.BaseDate, entry.LogBook));
        // After saving, the log book page is left.
        Assert.IsNotType<LogBookPage>(Phone.CurrentPage);
    }
}
