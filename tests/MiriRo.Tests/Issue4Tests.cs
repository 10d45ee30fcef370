/*
 * Drives the app the way a user would, through the Phone and TestApp host. Each test starts from
 * stored preferences, waits for pages and acts through small helpers. Tap finds the first shown
 * button with a given text, asserts it is enabled, clicks it and runs the main loop for 200 ms.
 * Type fills the n-th shown Entry, and Keys presses digits on the page's keyboard component.
 * ToConfirmation, ToPin and ToPassword chain these into the usual starting points. Where an error
 * must be read right after an action, the test runs the view model's command and waits for it
 * instead of tapping.
 */
using System.Globalization;
using Android.App;
using MiriRo.Resources.LanguageResource;
using MiriRo.ViewModels;
using MiriRo.Views;

namespace MiriRo.Tests;

/// <summary>Issue 4: start, tutorial, activation, login, password change, settings, logout.</summary>
public class Issue4Tests
{
    // One TestApp.Start a test: a second one waits for the old backend on the stopped main loop.
    [Theory]
    [InlineData("tutorial", typeof(Tutorial1Page))]
    [InlineData("new", typeof(ActivationPersonalDocumentPage))]
    [InlineData("activated", typeof(PinPage))]
    [InlineData("connected", typeof(HomePage))]
    public void StartRoutesEachStoredStateToItsPage(string state, Type page)
    {
        // For both fresh states, only TutorialDone decides between the tutorial and the activation
        // page.
        if (state is "tutorial" or "new")
            TestApp.Start(state == "tutorial" ? "TutorialDone=false" : "TutorialDone=true");
        else
        {
            // The activated states change Settings after the start, so they go to the loading page
            // again and let it route from the new values.
            TestApp.StartActivated();
            if (state == "connected")
            {
                // Only the connected case loads employee 101 and keeps it connected; that is why
                // it alone expects 101 below and reaches HomePage.
                Settings.LoadEmployeeSettings(101);
                Settings.StayConnected = true;
            }
            TestApp.GoTo("//LoadingPage");
        }

        TestApp.WaitFor(() => Phone.CurrentPage?.GetType() == page, page.Name);
        Assert.Equal(state == "connected" ? 101 : 0, Settings.EmployeeID);
    }

    [Fact]
    public void ResumeGoesThroughTheLoadingPageUnlessATaskRuns()
    {
        TestApp.StartLoggedIn(101);
        TestApp.WaitPage<HomePage>();
        // While a task is processing, a resume must leave the current page alone; one second of
        // the main loop gives any navigation time to happen.
        Settings.ProcessingTask = true;
        // With StayConnected off, the second resume goes through the loading page to the PIN
        // screen rather than back home.
        Settings.StayConnected = false;
        Phone.Resume();
        Phone.Run(TimeSpan.FromSeconds(1));
        Assert.IsType<HomePage>(Phone.CurrentPage);

        Settings.ProcessingTask = false;
        Phone.Resume();
        TestApp.WaitPage<PinPage>();
    }

    [Fact]
    public void TutorialAsksThePermissionsAndReachesTheActivation()
    {
        TestApp.Start("TutorialDone=false");
        TestApp.WaitPage<Tutorial1Page>();
        Tap(LanguageResource.Next);
        TestApp.WaitPage<Tutorial2Page>();
        Tap(LanguageResource.Next);
        TestApp.WaitPage<StoragePermissionPage>();
        Tap(LanguageResource.Next);
        TestApp.WaitPage<CameraPermissionPage>();
        Tap(LanguageResource.Next);
        TestApp.WaitPage<GPSPermissionPage>();
        // TutorialDone is still false on the last permission page; it becomes true only after
        // leaving it.
        Assert.False(Settings.TutorialDone);
        Tap(LanguageResource.Next);

        TestApp.WaitPage<ActivationPersonalDocumentPage>();
        Assert.True(Settings.TutorialDone);
    }

    [Fact]
    public void ActivationByPersonalDocumentBindsTheDeviceToThatEmployee()
    {
        // The shell from before activation is kept so the test can show that activation replaced
        // the window's page.
        var shell = ToConfirmation("123.456.789-09");
        var vm = TestApp.ViewModel<ActivationPersonalDocumentConfirmationViewModel>();
        Assert.Equal(("Ana Souza", ""), (vm.Employee.FullName, vm.Employee.PIN));
        // Ana already has a password, so no create-password entries are shown and entry 0 takes
        // her current password.
        Assert.False(vm.ShowCreatePassword);
        vm.Confirmation = true;
        Type(0, "ana123");
        Tap("Activate");

        TestApp.WaitPage<HomePage>();
        // A new root page replaces the shell from the start.
        Assert.NotSame(shell, Phone.Window.Page);
        Assert.Equal(101, Settings.EmployeeID);
        Assert.True(Settings.StayConnected);
        Assert.Equal([101], App.Database.GetEmployees().Select(e => e.EmployeeID));
        Assert.Contains(TestApp.Store.Sessions.Values, s => s.EmployeeID == 101);
    }

    [Fact]
    public void ActivationByPersonalDocumentRefusesAnUnknownDocumentAndAWrongPassword()
    {
        TestApp.Start();
        TestApp.WaitPage<ActivationPersonalDocumentPage>();
        // A document that matches no employee keeps the user on this page and shows the not-found
        // message.
        Type(0, "000.000.000-00");
        Tap(LanguageResource.Next);
        var search = TestApp.ViewModel<ActivationPersonalDocumentViewModel>();
        TestApp.WaitFor(() => search.ErrorVisible, "the not-found message");
        Assert.Contains(LanguageResource.NotFound, search.ErrorMessage);

        // The same page then accepts a document typed with digits only, without dots or a dash.
        Type(0, "12345678909");
        Tap(LanguageResource.Next);
        TestApp.WaitPage<ActivationPersonalDocumentConfirmationPage>();
        var vm = TestApp.ViewModel<ActivationPersonalDocumentConfirmationViewModel>();
        vm.Confirmation = true;
        vm.Password = "wrong";
        // The command is run and awaited directly, so ErrorMessage is already set when Wait
        // returns.
        Phone.Wait(vm.ActivateCommand.ExecuteAsync(null));

        // The expected message is the resource text trimmed.
        Assert.Equal(LanguageResource.PinPassIncorrect.Trim(), vm.ErrorMessage);
        // A refused password leaves no activation and no employee stored.
        Assert.Null(App.Database.GetActivation());
        Assert.Empty(App.Database.GetEmployees());
    }

    [Fact]
    public void ActivationByPersonalDocumentCreatesThePasswordTheEmployeeMustChange()
    {
        // Employee 102 must create a password, so the page shows extra entries: 0 and 1 take the
        // new password and its confirmation.
        ToConfirmation("98765432100");
        var vm = TestApp.ViewModel<ActivationPersonalDocumentConfirmationViewModel>();
        Assert.True(vm.ShowCreatePassword);
        vm.Confirmation = true;
        Type(0, "novo11");
        Type(1, "novo12");
        // "bruno1" is the password the store holds for him; the change-password test below logs
        // him in with it.
        Type(2, "bruno1");
        Tap("Activate");
        // "novo11" against "novo12" is refused with PassNotMatch, and nothing is activated.
        Assert.Equal((true, LanguageResource.PassNotMatch), (vm.HasErrorPassword, vm.ErrorPasswordMessage));
        Assert.Null(App.Database.GetActivation());

        // Only the confirmation is retyped; the other entries keep their text.
        Type(1, "novo11");
        Tap("Activate");
        TestApp.WaitPage<HomePage>();
        var bruno = TestApp.Store.Employees.Single(e => e.EmployeeID == 102);
        // The backend now holds the new password and no longer asks for a change.
        Assert.Equal(("novo11", false), (bruno.Password, bruno.ChangePassword));
    }

    [Fact]
    public void ActivationByCodeDownloadsTheEmployeesAndOpensThePinScreen()
    {
        TestApp.Start();
        var shell = Phone.Window.Page;
        TestApp.WaitPage<ActivationPersonalDocumentPage>();
        // Switches from activation by document to activation by code.
        Tap(LanguageResource.CodeActivation);
        TestApp.WaitPage<ActivationPage>();
        Type(0, "ABC123");
        Type(1, "RH9999");
        Tap(LanguageResource.Activate);
        // The wrong pair is refused with the error text shown in a popup.
        TestApp.WaitFor(() => TestApp.Printed("popup", "These activation codes do not match any active device."), "the error popup");
        Assert.Null(App.Database.GetActivation());

        // Unlike the first pair, this pair matches a device in the backend store.
        Type(0, "abc123");
        Type(1, "RH0001");
        Tap(LanguageResource.Activate);
        TestApp.WaitPage<PinPage>();
        Assert.NotSame(shell, Phone.Window.Page);
        Assert.Equal("Reception kiosk", App.ActivationDetails.EquipmentName);
        // Activating by code downloads all three employees in the store.
        Assert.Equal(3, App.Database.GetEmployees().Count);
        // FacialIsVisible is set only once the page has appeared, so the test waits for it.
        TestApp.WaitFor(() => TestApp.ViewModel<PinViewModel>().FacialIsVisible, "the face button, set once the page has appeared");
    }

    [Fact]
    public void PinThenPasswordLogsTheEmployeeIn()
    {
        // PIN 1234 belongs to Ana, employee 101, as the asserts below show.
        ToPassword("1234");
        Type(0, "nope");
        Tap(LanguageResource.Login);
        var vm = TestApp.ViewModel<PasswordViewModel>();
        TestApp.WaitFor(() => vm.HasError, "the password refused");
        // A refused password leaves no employee logged in.
        Assert.Equal(0, Settings.EmployeeID);

        Type(0, "ana123");
        Tap(LanguageResource.Login);
        TestApp.WaitPage<HomePage>();
        Assert.Equal(101, Settings.EmployeeID);
        Assert.Equal(101, App.EmployeeInfo.EmployeeID);
        // HomeViewModel's allowance button turns on without a refresh.
        TestApp.WaitFor(() => TestApp.ViewModel<HomeViewModel>().ShowButtonAddAllowance, "the allowance types without a pull");
    }

    [Fact]
    public void PinKeyboardCorrectsAndAnUnknownPinIsRefused()
    {
        ToPin();
        var vm = TestApp.ViewModel<PinViewModel>();
        // Types 9999 and then one extra digit; CorrectCommand removes that last digit.
        Keys("99995");
        vm.CorrectCommand.Execute(null);
        Assert.Equal("9999", vm.Pin);
        Tap(LanguageResource.ConfirmPin);

        // An unknown PIN is refused with a popup, and the PIN page stays.
        TestApp.WaitFor(() => TestApp.Printed("popup", LanguageResource.PinPassIncorrect.Trim()), "the PIN refused");
        Assert.IsType<PinPage>(Phone.CurrentPage);
        Keys("12");
        // After some digits, DeleteCommand leaves the confirm key disabled.
        vm.DeleteCommand.Execute(null);
        Assert.False(vm.IsPINEnabled);
    }

    [Fact]
    public void PasswordChangeIsAskedThenRefusesAMismatchAndSavesAMatch()
    {
        // PIN 5678 is Bruno's, employee 102; his change-password flag sends the login to
        // ChangePasswordPage.
        ToPassword("5678");
        Type(0, "bruno1");
        Tap(LanguageResource.Login);
        TestApp.WaitPage<ChangePasswordPage>();
        Assert.Equal(102, Settings.EmployeeID);

        var vm = TestApp.ViewModel<ChangePasswordViewModel>();
        Type(0, "4455aa");
        Type(1, "4455ab");
        // The command is awaited directly so HasError and ErrorMessage can be read right away.
        Phone.Wait(vm.ConfirmPasswordCommand.ExecuteAsync(null));
        Assert.Equal((true, LanguageResource.PassNotMatch), (vm.HasError, vm.ErrorMessage));

        Type(1, "4455aa");
        // Once both entries match, the change is saved and the app goes home.
        Tap(LanguageResource.PasswordConfirm);
        TestApp.WaitPage<HomePage>();
        var bruno = TestApp.Store.Employees.Single(e => e.EmployeeID == 102);
        Assert.Equal(("4455aa", false), (bruno.Password, bruno.ChangePassword));
    }

    [Fact]
    public void APasswordWithAHashIsSavedWhole()
    {
        // Takes the same route as the previous test to reach the change-password page.
        ToPassword("5678");
        Type(0, "bruno1");
        Tap(LanguageResource.Login);
        TestApp.WaitPage<ChangePasswordPage>();
        // A '#' in the middle must reach the backend with the rest of the password, compared whole
        // below.
        Type(0, "44#5aa");
        Type(1, "44#5aa");
        Tap(LanguageResource.PasswordConfirm);
        TestApp.WaitPage<HomePage>();
        Assert.Equal("44#5aa", TestApp.Store.Employees.Single(e => e.EmployeeID == 102).Password);
    }

    [Fact]
    public void APasswordWithAHashChangedOnTheServerLogsIn()
    {
        ToPassword("1234");
        // The password is changed in the store before the login, so the login must match the
        // server's value.
        TestApp.Store.Employees.Single(e => e.EmployeeID == 101).Password = "ana#12";
        Type(0, "ana#12");
        Tap(LanguageResource.Login);
        TestApp.WaitPage<HomePage>();
        Assert.Equal(101, Settings.EmployeeID);
    }

    [Fact]
    public void SettingsSyncTheDeviceAndChangeTheLanguage()
    {
        ToPin();
        TestApp.ViewModel<PinViewModel>().OpenConfigCommand.Execute(null);
        TestApp.WaitPage<ConfigPage>();
        var vm = TestApp.ViewModel<ConfigViewModel>();
        // LatLong starting with "Lat:" is the sign that the settings page has finished loading.
        TestApp.WaitFor(() => vm.LatLong.StartsWith("Lat:"), "the settings loaded");
        Assert.Equal(("Padaria Aurora Ltda", "Reception kiosk"), (vm.CompanyName, vm.ActivatedBy));

        // Adds employee 104 to the store as a copy of the first employee with a new ID and PIN, so
        // the sync has something new to download.
        TestApp.Store.Employees.Add(TestApp.Store.Employees[0] with { EmployeeID = 104, PIN = "2468" });
        Phone.Wait(vm.SyncDeviceCommand.ExecuteAsync(null));
        Assert.NotNull(App.Database.GetEmployee(104));
        // The view model sets this status colour after a successful sync.
        Assert.Equal("#039876", vm.SyncStatusTextColor);

        var cultures = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture, LanguageResource.Culture);
        try
        {
            // The language choice is read from HostScreen.Choices, so the answer is queued before
            // the command runs.
            HostScreen.Choices.Enqueue("Español");
            Phone.Wait(vm.ChangeLanguageCommand.ExecuteAsync(null));
            Assert.Equal("es-ES", Settings.CustomCulture, ignoreCase: true);
            Assert.Equal(App.ActualCulture.NativeName, vm.SelectedLanguage);
        }
        finally
        {
            // The app sets the thread's cultures; the next tests keep theirs.
            (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture, LanguageResource.Culture) = cultures;
        }
    }

    [Fact]
    public void LogoutGoesBackToThePinScreen()
    {
        TestApp.StartLoggedIn(101);
        TestApp.WaitPage<HomePage>();
        // The route is relative, so LogOutPage is pushed on the home screen's stack.
        TestApp.GoTo("LogOutPage");
        TestApp.WaitPage<PinPage>();
        Assert.Equal(0, Settings.EmployeeID);
        // Logout clears both the stored employee ID and the employee info held in App.
        Assert.Null(App.EmployeeInfo);
    }

    /// <summary>
    /// Starts fresh, searches for the document and stops on the confirmation page; it returns the
    /// shell from before activation.
    /// </summary>
    static Page ToConfirmation(string document)
    {
        TestApp.Start();
        var shell = Phone.Window.Page;
        TestApp.WaitPage<ActivationPersonalDocumentPage>();
        Type(0, document);
        Tap(LanguageResource.Next);
        TestApp.WaitPage<ActivationPersonalDocumentConfirmationPage>();
        return shell;
    }

    /// <summary>
    /// Starts activated and goes through the loading page, which routes to the PIN screen when no
    /// employee is kept connected.
    /// </summary>
    static void ToPin()
    {
        TestApp.StartActivated();
        TestApp.GoTo("//LoadingPage");
        TestApp.WaitPage<PinPage>();
    }

    /// <summary>
    /// Enters the PIN on the keyboard and confirms it, ending on the password page of the employee
    /// who owns that PIN.
    /// </summary>
    static void ToPassword(string pin)
    {
        ToPin();
        Keys(pin);
        Tap(LanguageResource.ConfirmPin);
        TestApp.WaitPage<PasswordPage>();
    }

    /// <summary>
    /// Single throws unless the page holds exactly one keyboard component; each digit is sent as a
    /// one-character string.
    /// </summary>
    static void Keys(string digits)
    {
        var keyboard = Phone.CurrentPage.GetVisualTreeDescendants().OfType<MiriRo.UI.CustomComponents.KeyboardComponent>().Single();
        foreach (var digit in digits)
            keyboard.KeyCommand.Execute(digit.ToString());
    }

    /// <summary>
    /// The button must be shown all the way up its parents and be enabled; the 200 ms of main loop
    /// let the click handler's work run before the test goes on.
    /// </summary>
    static void Tap(string text)
    {
        var button = Phone.CurrentPage.GetVisualTreeDescendants().OfType<Button>().FirstOrDefault(b => b.Text == text && IsShown(b));
        Assert.True(button is { IsEnabled: true }, $"no enabled button \"{text}\" on {Phone.CurrentPage?.GetType().Name}");
        button.SendClicked();
        Phone.Run(TimeSpan.FromMilliseconds(200));
    }

    /// <summary>
    /// The index counts only shown entries, in visual-tree order, so the same index can point at
    /// another field when visibility changes.
    /// </summary>
    static void Type(int index, string text)
    {
        var entries = Phone.CurrentPage.GetVisualTreeDescendants().OfType<Entry>().Where(IsShown).ToList();
        Assert.True(index < entries.Count, $"no entry {index} on {Phone.CurrentPage?.GetType().Name}");
        entries[index].Text = text;
    }

    /// <summary>
    /// Walks up the parents; the walk stops true at the first parent that is not a VisualElement,
    /// and any hidden ancestor makes it false.
    /// </summary>
    static bool IsShown(VisualElement element) => element.IsVisible && (element.Parent is not VisualElement parent || IsShown(parent));
}
