/*
 * Exercises time cards and allowance requests against the test store. Punches are posted through
 * RestService to the attendance register endpoint, while wage items and allowances are written
 * into the store directly. Cards are fetched through TimecardController and picked by start date.
 * Pages are opened by navigation with parameters, and their item templates are realized by hand to
 * check what a row shows. Most tests use the previous month, the last completed one; a
 * current-month card offers no signing.
 */
using Android.App;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using MiriRo.Controllers;
using MiriRo.Resources.LanguageResource;
using MiriRo.Server;
using MiriRo.ViewModels;
using MiriRo.Views;

namespace MiriRo.Tests;

/// <summary>Issue 7: time cards (list, card, day, signing) and allowance requests.</summary>
public class Issue7Tests
{
    /// <summary>
    /// First day of the previous month. For example, if today is in March, this is February 1.
    /// </summary>
    static readonly DateTime Month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
    /// <summary>
    /// The tenth of that month.
    /// </summary>
    static readonly DateTime Day = Month.AddDays(9);

    /// <summary>
    /// Posts a status 1 punch through the same REST path the app uses and asserts the call
    /// succeeded. BaseDate is the date part of the time.
    /// </summary>
    static void Punch(DateTime at) => Assert.True(Phone.Wait(Services.RestService.PostAsync(new AttendanceModel
    {
        EmployeeID = 101, BaseDate = at.Date, EventDateTime = at, ApproveStatusID = 1, SyncGUID = Guid.NewGuid().ToString()
    }, AppConfig.URIRegisterAttendanceV2)).IsSuccess);

    static void Wage(DateTime day, string code, string name, decimal value) => TestApp.Store.WageItems.Add(new WageItem
    {
        EmployeeID = 101, BaseDate = day, ItemCode = code, ItemName = name, ItemValue = value, IsValue = true
    });

    /// <summary>
    /// Seeds a "Day off" request on Day with the given status and returns its id for later lookups.
    /// </summary>
    static long Allowance(int status)
    {
        var a = new Allowance
        {
            AllowanceRequestID = TestApp.Store.NextId(), EmployeeID = 101, BaseDate = Day, ApproveStatusID = status,
            AllowanceTypeID = 2, AllowanceType = "Day off", AllowanceNotes = "Dentist in the morning"
        };
        TestApp.Store.Allowances.Add(a);
        return a.AllowanceRequestID;
    }

    /// <summary>
    /// First descendant of the type in visual-tree order.
    /// </summary>
    static T Find<T>(IVisualTreeElement root) => root.GetVisualTreeDescendants().OfType<T>().First();

    /// <summary>
    /// Builds a row from the list's item template and binds it to one item.
    /// </summary>
    static View Realize(CollectionView list, object item)
    {
        var view = (View)list.ItemTemplate.CreateContent();
        view.BindingContext = item;
        return view;
    }

    /// <summary>
    /// Single throws unless exactly one of the year's cards starts on that date.
    /// </summary>
    static TimeCardModel Card(DateTime from) => Phone.Wait(TimecardController.GetYearTimeCard()).Single(c => c.FromDate == from);

    [Fact]
    public void ListShowsCardsWithPunchedHoursGroupedWageItemsAndCompTime()
    {
        TestApp.StartActivated();
        // The punches are posted before login and are expected to count once the employee logs in.
        Punch(Day.AddHours(8));
        Punch(Day.AddHours(12.5));
        TestApp.LogIn(101);
        // Existing wage items are cleared so only the three below are counted.
        TestApp.Store.WageItems.Clear();
        Wage(Month.AddDays(2), "VT", "Transport voucher", 100);
        Wage(Month.AddDays(20), "VT", "Transport voucher", 20.5m);
        Wage(Month.AddDays(3), "HE50", "Overtime 50%", 2);

        Phone.Wait(Phone.Services.GetRequiredService<HomeViewModel>().OpenTimeCardsCommand.ExecuteAsync(null));
        var page = TestApp.WaitPage<TimeCardListPage>();
        var vm = TestApp.ViewModel<TimeCardListViewModel>();
        TestApp.WaitFor(() => vm.TimeCards.Count > 0 && !vm.IsRefreshing, "time cards");

        var card = vm.TimeCards.Single(c => c.FromDate == Month);
        // 08:00 to 12:30 gives 4.5 hours.
        Assert.Equal(4.5, card.WorkedHours);
        // Items are grouped by code and summed, 100 + 20.5 = 120.5, and HE50 comes first.
        Assert.Equal(["HE50:2", "VT:120.5"], card.WageItems.Select(w => $"{w.ItemCode}:{w.ItemValue}"));
        Assert.True(vm.CompTime.HasCompTime);
        Assert.Equal(0.25, vm.CompTime.Balance);

        var view = Realize(Find<CollectionView>(page), card);
        // The card row's nested list binds to the card's own WageItems instance.
        Assert.Same(card.WageItems, Find<CollectionView>(view).ItemsSource);
        Assert.Contains(view.GetVisualTreeDescendants().OfType<Label>(), l => l.Text == "\uF017");

        Punch(Day.AddDays(1).AddHours(8));
        Punch(Day.AddDays(1).AddHours(9));
        Phone.Wait(vm.RefreshCommand.ExecuteAsync(null));
        // Another day from 8 to 9 adds one hour after refresh: 4.5 + 1 = 5.5.
        Assert.Equal(5.5, vm.TimeCards.Single(c => c.FromDate == Month).WorkedHours);

        Phone.Wait(vm.OpenComptimeEventsCommand.ExecuteAsync(null));
        TestApp.WaitPage<ComptimeEventsPage>();
        TestApp.GoTo("..");
        TestApp.WaitPage<TimeCardListPage>();
        // Coming back from the comp-time page reloads the list, so the test waits for the cards
        // again.
        TestApp.WaitFor(() => vm.TimeCards.Count > 0 && !vm.IsRefreshing, "reloaded cards");

        vm.SelectedTimeCard = vm.TimeCards.Single(c => c.FromDate == Month);
        Phone.Wait(vm.OpenTimeCardCommand.ExecuteAsync(null));
        TestApp.WaitPage<TimeCardPage>();
        Assert.Equal(Month, TestApp.ViewModel<TimeCardViewModel>().TimeCard.FromDate);
    }

    [Fact]
    public void CardListsItsDaysWithPunchesAndWageItemsAndOpensADay()
    {
        TestApp.StartLoggedIn(101);
        Punch(Day.AddHours(8));
        Punch(Day.AddHours(12.5));
        Wage(Day, "VT", "Transport voucher", 15);

        TestApp.GoTo(nameof(TimeCardPage), new Dictionary<string, object> { ["TimeCard"] = Card(Month) });
        var page = TestApp.WaitPage<TimeCardPage>();
        var vm = TestApp.ViewModel<TimeCardViewModel>();
        // The card holds one item per day of its month.
        TestApp.WaitFor(() => vm.TimeCardItems.Count == DateTime.DaysInMonth(Month.Year, Month.Month), "the card's days");
        Assert.True(vm.ShowSign);

        var item = vm.TimeCardItems.Single(i => i.BaseDate == Day);
        // The first in/out pair is 08:00 and 12:30, giving 4.5 worked hours.
        Assert.Equal((Day.AddHours(8), Day.AddHours(12.5), 4.5), (item.IN1, item.OUT1, item.WorkedHours.Value));
        Assert.Equal("VT", Assert.Single(item.WageItems).ItemCode);
        var texts = Realize(Find<CollectionView>(page), item).GetVisualTreeDescendants().OfType<Label>().Select(l => l.Text).ToList();
        Assert.Contains("08:00", texts);
        Assert.Contains("12:30", texts);

        Phone.Wait(vm.OpenDetailsCommand.ExecuteAsync(item));
        TestApp.WaitPage<TimeCardItemPage>();
        var day = TestApp.ViewModel<TimeCardItemViewModel>();
        Assert.Equal((Month, Day), (day.TimeCard.FromDate, day.TimeCardItem.BaseDate));

        TestApp.GoTo("..");
        // Assigning the current month's card turns signing off.
        vm.TimeCard = Card(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1));
        Assert.False(vm.ShowSign);
    }

    [Fact]
    public void DayListsItsJustificationsAndOpensThemAndTheDayDetails()
    {
        TestApp.StartLoggedIn(101);
        var id = Allowance(2);
        var card = Card(Month);
        // Items are fetched by the card's PayrollAttendanceID and filtered to Day.
        var item = Phone.Wait(TimecardController.GetTimeCardItems(card.PayrollAttendanceID)).Single(i => i.BaseDate == Day);

        TestApp.GoTo(nameof(TimeCardItemPage), new Dictionary<string, object> { ["TimeCard"] = card, ["TimeCardItem"] = item });
        var page = TestApp.WaitPage<TimeCardItemPage>();
        var vm = TestApp.ViewModel<TimeCardItemViewModel>();
        TestApp.WaitFor(() => vm.AllowanceRequests.Count == 1, "the day's justification");
        var request = vm.AllowanceRequests[0];
        // A status 2 request is shown with the pending status text.
        Assert.Equal((id, LanguageResource.ApproveStatusPending), (request.AllowanceRequestID, request.ApproveStatus));
        Assert.Contains(Realize(Find<CollectionView>(page), request).GetVisualTreeDescendants().OfType<Label>(), l => l.Text == "Day off");

        vm.SelectedAllowanceRequest = request;
        Phone.Wait(vm.OpenViewAllowanceCommand.ExecuteAsync(null));
        TestApp.WaitPage<AllowanceViewPage>();
        Assert.Equal(id, TestApp.ViewModel<AllowanceViewViewModel>().AllowanceRequest.AllowanceRequestID);

        TestApp.GoTo("..");
        TestApp.WaitPage<TimeCardItemPage>();
        // Day details leads to the attendance day page.
        Phone.Wait(vm.OpenDayDetailsCommand.ExecuteAsync(null));
        TestApp.WaitPage<AttendanceDayPage>();
    }

    [Fact]
    public void SigningNeedsTheEmployeesNameThenStoresTheSignature()
    {
        TestApp.StartActivated();
        Punch(Day.AddHours(8));
        TestApp.LogIn(101);
        var home = Phone.Services.GetRequiredService<HomeViewModel>();
        // One punch in the previous month makes its card the one pending signature.
        home.TimeCardPendingSign = Phone.Wait(TimecardController.GetPendingSign());
        Assert.Equal(Month, home.TimeCardPendingSign.FromDate);

        Phone.Wait(home.SignPendingTimeCardCommand.ExecuteAsync(null));
        TestApp.WaitPage<TimeCardPage>();
        var vm = TestApp.ViewModel<TimeCardViewModel>();
        Assert.True(vm.ShowSign);
        Phone.Wait(vm.OpenSignCommand.ExecuteAsync(null));
        TestApp.WaitPage<TimeCardSignPage>();
        var sign = TestApp.ViewModel<TimeCardSignViewModel>();
        Assert.Equal("Ana Souza", sign.TimeCard.FullName);

        // A name of only spaces leaves the form incomplete.
        sign.SignName = "  ";
        Assert.False(sign.IsComplete);
        sign.SignName = "Ana";
        Phone.Wait(sign.SignCommand.ExecuteAsync(null));
        // A partial name is refused and the stored card stays unsigned.
        Assert.True(sign.HasError);
        Assert.Equal(LanguageResource.TimeCard_Sign_WrongName, sign.ErrorMessage);
        var stored = TestApp.Store.Cards.Single(k => k.ID == vm.TimeCard.PayrollAttendanceID);
        Assert.Null(stored.SignedAt);

        // Accepted despite case and surrounding spaces. The stored text is trimmed but keeps its
        // casing, and the location comes from the host.
        sign.SignName = " ANA souza ";
        Phone.Wait(sign.SignCommand.ExecuteAsync(null));
        TestApp.WaitPage<TimeCardPage>();
        TestApp.WaitFor(() => vm.TimeCard.EmployeeSignatureStatusID == 3 && !vm.ShowSign, "the card signed");
        Assert.NotNull(stored.SignedAt);
        Assert.Equal(("ANA souza", -23.5505), (stored.Signature.SignatureText, stored.Signature.Latitude.Value));
        // Once signed, no card is pending.
        Assert.Null(Phone.Wait(TimecardController.GetPendingSign()));
    }

    [Fact]
    public void OnlyAPendingJustificationIsDeletedAfterConfirming()
    {
        TestApp.StartLoggedIn(101);
        var approved = Allowance(3);
        var pending = Allowance(2);
        var requests = Phone.Wait(AllowancesController.GetEmployeeAllowances(101, Day));

        TestApp.GoTo(nameof(AllowanceViewPage), new Dictionary<string, object> { ["AllowanceRequest"] = requests.Single(r => r.AllowanceRequestID == approved) });
        var vm = TestApp.WaitPage<AllowanceViewPage>().BindingContext as AllowanceViewViewModel;
        // A status 3 request cannot be deleted; the command only shows the refusal popup.
        Assert.False(vm.AllowDelete);
        Phone.Wait(vm.DeleteRequestCommand.ExecuteAsync(null));
        TestApp.WaitFor(() => TestApp.Printed("popup", "Only a pending allowance request can be deleted."), "the refusal");
        Assert.Equal(2, TestApp.Store.Allowances.Count);

        TestApp.GoTo("..");
        TestApp.GoTo(nameof(AllowanceViewPage), new Dictionary<string, object> { ["AllowanceRequest"] = requests.Single(r => r.AllowanceRequestID == pending) });
        vm = TestApp.WaitPage<AllowanceViewPage>().BindingContext as AllowanceViewViewModel;
        Assert.True(vm.AllowDelete);
        // The first confirmation is answered no and nothing is deleted. The next call, with no
        // answer queued, deletes only the pending request and leaves the page.
        HostScreen.Answers.Enqueue(false);
        Phone.Wait(vm.DeleteRequestCommand.ExecuteAsync(null));
        Assert.Equal(2, TestApp.Store.Allowances.Count);
        Phone.Wait(vm.DeleteRequestCommand.ExecuteAsync(null));
        Assert.Equal(approved, Assert.Single(TestApp.Store.Allowances).AllowanceRequestID);
        TestApp.WaitFor(() => Phone.CurrentPage is not AllowanceViewPage, "back");
    }

    [Fact]
    public void APickedDocumentReplacesALongerOneOfTheSameName()
    {
        TestApp.Start();
        string Copy(string text)
        {
            // Each copy comes from a fresh temp folder but has the same file name, note.pdf.
            var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "note.pdf");
            File.WriteAllText(file, text);
            return Phone.Wait(FilesHelper.CopyToSafePathAsync(new FileResult(file)));
        }
        Copy("a longer first document");
        // The target is fully replaced, with no trailing bytes from the longer first file.
        Assert.Equal("short", File.ReadAllText(Copy("short")));
    }

    [Fact]
    public void RequestNeedsNotesAndTheMandatoryAttachmentThenIsStoredPending()
    {
        // The host's file picker returns a face image, which is why the stored content type is
        // image/jpeg.
        TestApp.StartLoggedIn(101, $"PickFile={TestApp.Face("ana")}");
        Phone.Wait(AllowancesController.GetAllowanceTypesAsync(true));

        Phone.Wait(Phone.Services.GetRequiredService<HomeViewModel>().RequestAllowanceCommand.ExecuteAsync(null));
        TestApp.WaitPage<RequestAllowancePage>();
        var vm = TestApp.ViewModel<RequestAllowanceViewModel>();
        TestApp.WaitFor(() => vm.AllowanceTypes.Count == 2, "allowance types");
        // The type with a mandatory attachment is chosen, so the first attempt fails for lack of a
        // file.
        vm.SelectedAllowanceType = vm.AllowanceTypes.Single(t => t.AttachmentMandatory);
        vm.AllowanceICD = "J11";

        vm.AllowanceNotes = "Flu, two days of rest";
        Phone.Wait(vm.AddRequestCommand.ExecuteAsync(null));
        TestApp.WaitFor(() => TestApp.Printed("popup", LanguageResource.RequestAllowanceAttach), "attachment refusal");

        Phone.Wait(vm.SelectFileCommand.ExecuteAsync(null));
        Assert.True(vm.HasAttachment);
        // With a file attached, the short note "Flu" is now what gets refused.
        vm.AllowanceNotes = "Flu";
        Phone.Wait(vm.AddRequestCommand.ExecuteAsync(null));
        TestApp.WaitFor(() => TestApp.Printed("popup", LanguageResource.MinCharacters), "notes refusal");
        Assert.Empty(TestApp.Store.Allowances);

        vm.AllowanceNotes = "Flu, two days of rest";
        Phone.Wait(vm.AddRequestCommand.ExecuteAsync(null));
        var stored = Assert.Single(TestApp.Store.Allowances);
        // Stored for today with the entered ICD code and the file's content type and size.
        Assert.Equal((DateTime.Today, "J11", "image/jpeg"), (stored.BaseDate, stored.ICD, stored.ContentType));
        Assert.True(stored.Size > 0);
        TestApp.WaitFor(() => TestApp.Printed("snackbar", LanguageResource.RequestAllowanceSucess), "the snackbar");
        TestApp.WaitFor(() => Phone.CurrentPage is not RequestAllowancePage, "back");
        var listed = Phone.Wait(AllowancesController.GetEmployeeAllowances(101, DateTime.Today));
        Assert.Equal(LanguageResource.ApproveStatusPending, Assert.Single(listed).ApproveStatus);
    }
}

