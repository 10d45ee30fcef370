/*
 * Builds the attendance request page in code and passes its Shell query values into the
 * RequestAttendanceViewModel held in BindingContext. InitializeComponent lays out four parts, each
 * bound by property or command name to that view model: a warning banner, the day's attendances,
 * the request form and a cancel row. LoadAttendanceTemplate builds each attendance row.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.Input;
using Syncfusion.Maui.Picker;
using System.Collections.ObjectModel;
using MiriRo.DTOs;
using MiriRo.Enum;
using MiriRo.Helpers;
using MiriRo.Models;
using MiriRo.Resources.LanguageResource;
using MiriRo.ViewModels;

namespace MiriRo.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
[QueryProperty(nameof(Reasons), "Reasons")]
[QueryProperty(nameof(Type), "Type")]
[QueryProperty(nameof(Attendances), "Attendances")]
public partial class RequestAttendancePage : ContentPage
{
    private CollectionView colView;

    /// <summary>
    /// Each get and set casts BindingContext, so BindingContext must already hold a
    /// RequestAttendanceViewModel when Shell applies the query values.
    /// </summary>
    public ObservableCollection<AttendanceRequestReasonModel> Reasons { get => (BindingContext as RequestAttendanceViewModel).Reasons; set => (BindingContext as RequestAttendanceViewModel).Reasons = value; }
    public AttendanceType? Type { get => (BindingContext as RequestAttendanceViewModel).Type; set => (BindingContext as RequestAttendanceViewModel).Type = value; }
    public ObservableCollection<AttendanceModel> Attendances { get => (BindingContext as RequestAttendanceViewModel).Attendances; set => (BindingContext as RequestAttendanceViewModel).Attendances = value; }

    private async Task ViewModel_SelectedRequestAttendanceRequest(RequestAttendancePageParamsDTO paramsDTO)
    {
        // The keys match the QueryProperty names, so Shell can route each value to the page
        // property of the same name.
        var parameters = new Dictionary<string, object>()
        {
            { "Reasons", paramsDTO.Reasons },
            { "Type", paramsDTO.Type },
            { "Attendances", paramsDTO.Attendances }
        };

        await Shell.Current.GoToAsync(nameof(RequestAttendancePage), parameters);
    }

    private void InitializeComponent()
    {
        Padding = new Thickness(25, 10, 25, 10);
        SetValue(BackgroundColorProperty, GetResource("GrayLight"));

        var content = new StackLayout();

        // Warning about records that need adjustment
        var oddBorder = new Border
        {
            BackgroundColor = new Color(1f, 0.98039216f, 0.54901963f, 1f),
            Style = GetResource("frame") as Style
        };
        oddBorder.SetBinding(IsVisibleProperty, "ShowOdd");

        var oddLayout = new StackLayout { Padding = 10, Orientation = StackOrientation.Vertical };
        var oddTitle = new Label
        {
            Padding = new Thickness(0),
            FontAttributes = FontAttributes.Bold,
            FontSize = IdiomSize(16, 18),
            Text = LanguageResource.YourAttendanceNeedAdjustments
        };
        oddTitle.SetValue(Label.TextColorProperty, GetResource("RedDark"));
        oddLayout.Children.Add(oddTitle);
        oddLayout.Children.Add(new Label
        {
            Padding = new Thickness(0),
            FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
            Text = LanguageResource.RequestAttendanceHasOdd
        });
        oddBorder.Content = oddLayout;
        content.Children.Add(oddBorder);

        // Recorded attendances of the selected day
        var attendancesBorder = new Border { Style = GetResource("frame") as Style };
        var attendancesLayout = new StackLayout { Padding = 10, Orientation = StackOrientation.Vertical };

        var headerGrid = new Grid
        {
            Padding = 10,
            BackgroundColor = Colors.White,
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            }
        };
        var attendancesTitle = new Label
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = IdiomSize(16, 18),
            HorizontalOptions = LayoutOptions.StartAndExpand,
            Text = LanguageResource.YourAttendances
        };
        Grid.SetColumn(attendancesTitle, 0);
        headerGrid.Children.Add(attendancesTitle);

        var dateLabel = new Label
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = IdiomSize(16, 18)
        };
        Grid.SetColumn(dateLabel, 1);
        dateLabel.SetBinding(Label.TextProperty, new Binding("DateSelected", converter: GetResource("DateFormat") as IValueConverter));
        headerGrid.Children.Add(dateLabel);
        attendancesLayout.Children.Add(headerGrid);

        attendancesLayout.Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal });

        colView = new CollectionView
        {
            BackgroundColor = Colors.White,
            SelectionMode = SelectionMode.Single
        };
        colView.SetBinding(ItemsView.ItemsSourceProperty, "Attendances");

        var emptyLabel = new Label
        {
            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
            HorizontalOptions = LayoutOptions.Center,
            Text = LanguageResource.NoAttendance,
            VerticalOptions = LayoutOptions.Center
        };
        emptyLabel.SetValue(Label.TextColorProperty, GetResource("BlueDark"));
        colView.EmptyView = emptyLabel;

        var emptyTrigger = new DataTrigger(typeof(CollectionView))
        {
            Binding = new Binding("Attendances.Count"),
            Value = "0",
            Setters = { new Setter { Property = HeightRequestProperty, Value = 50d } }
        };
        colView.Triggers.Add(emptyTrigger);
        colView.ItemTemplate = new DataTemplate(LoadAttendanceTemplate);
        attendancesLayout.Children.Add(colView);

        attendancesBorder.Content = attendancesLayout;
        content.Children.Add(attendancesBorder);

        // Request form
        var requestBorder = new Border { Style = GetResource("frame") as Style };
        var requestLayout = new StackLayout { Padding = 10, Orientation = StackOrientation.Vertical };

        requestLayout.Children.Add(new Label
        {
            Padding = new Thickness(0, 0, 0, 10),
            FontAttributes = FontAttributes.Bold,
            FontSize = IdiomSize(18, 20),
            HorizontalTextAlignment = TextAlignment.Center,
            Text = LanguageResource.RequestAttendanceTitle
        });

        var baseDateLayout = new StackLayout
        {
            Padding = new Thickness(0, 0, 0, 10),
            Orientation = StackOrientation.Vertical
        };
        baseDateLayout.SetBinding(IsVisibleProperty, "ShowBaseDate");
        baseDateLayout.Children.Add(new Label
        {
            Padding = new Thickness(0),
            FontAttributes = FontAttributes.Bold,
            FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
            Text = LanguageResource.RequestAttendanceChooseDay
        });
        baseDateLayout.Children.Add(new Label
        {
            Padding = new Thickness(0),
            FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
            Text = "(para horário na madrugada)"
        });

        var radioLayout = new StackLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Orientation = StackOrientation.Horizontal
        };
        var baseDateRadio = new RadioButton { BackgroundColor = Colors.Transparent };
        baseDateRadio.SetBinding(RadioButton.ContentProperty, new Binding("BaseDate", converter: GetResource("DateFormat") as IValueConverter));
        baseDateRadio.SetBinding(RadioButton.IsCheckedProperty, new Binding("BaseDateChecked", BindingMode.TwoWay));
        radioLayout.Children.Add(baseDateRadio);

        var baseDatePlusRadio = new RadioButton { BackgroundColor = Colors.Transparent };
        baseDatePlusRadio.SetBinding(RadioButton.ContentProperty, new Binding("BaseDatePlus", converter: GetResource("DateFormat") as IValueConverter));
        baseDatePlusRadio.SetBinding(RadioButton.IsCheckedProperty, new Binding("BaseDatePlusChecked", BindingMode.TwoWay));
        radioLayout.Children.Add(baseDatePlusRadio);

        baseDateLayout.Children.Add(radioLayout);
        requestLayout.Children.Add(baseDateLayout);

        requestLayout.Children.Add(new Label
        {
            Padding = new Thickness(0),
            FontAttributes = FontAttributes.Bold,
            FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
            Text = LanguageResource.RequestAttendanceChooseTime
        });

        var timeLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
        var clockIcon = new Label
        {
            Padding = new Thickness(0, 0, 10, 0),
            FontFamily = "FA",
            FontSize = IdiomSize(16, 20),
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        clockIcon.SetValue(Label.TextProperty, GetResource("IconClock"));
        var clockTap = new TapGestureRecognizer();
        clockTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowTimePickerCommand");
        clockIcon.GestureRecognizers.Add(clockTap);
        timeLayout.Children.Add(clockIcon);

        var timeLabel = new Label { FontSize = IdiomSize(16, 18) };
        timeLabel.SetBinding(Label.TextProperty, "TimeSelectedText");
        var timeTap = new TapGestureRecognizer();
        timeTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowTimePickerCommand");
        timeLabel.GestureRecognizers.Add(timeTap);
        timeLayout.Children.Add(timeLabel);

        var selectionView = new PickerSelectionView();
        selectionView.SetValue(PickerSelectionView.BackgroundProperty, GetResource("BlueDark"));

        var timePicker = new SfTimePicker
        {
            Format = PickerTimeFormat.H_mm,
            Mode = PickerMode.Dialog,
            ColumnHeaderView = new TimePickerColumnHeaderView
            {
                HourHeaderText = LanguageResource.Hours,
                MinuteHeaderText = LanguageResource.Minutes
            },
            SelectionView = selectionView,
            FooterView = new PickerFooterView
            {
                Height = 40,
                CancelButtonText = LanguageResource.Cancel,
                OkButtonText = LanguageResource.Ok
            }
        };
        timePicker.SetBinding(SfTimePicker.AcceptCommandProperty, "AcceptTimePickerCommand");
        timePicker.SetBinding(SfTimePicker.DeclineCommandProperty, "AcceptTimePickerCommand");
        timePicker.SetBinding(SfTimePicker.IsOpenProperty, new Binding("OpenTimePicker", BindingMode.TwoWay));
        timePicker.SetBinding(SfTimePicker.SelectedTimeProperty, new Binding("TimeSelected", BindingMode.TwoWay));
        timeLayout.Children.Add(timePicker);
        requestLayout.Children.Add(timeLayout);

        requestLayout.Children.Add(new Label
        {
            Padding = new Thickness(0, 20, 0, 0),
            FontAttributes = FontAttributes.Bold,
            FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
            Text = LanguageResource.RequestAttendanceChooseReason
        });

        var reasonLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
        var noteIcon = new Label
        {
            Padding = new Thickness(0, 0, 10, 0),
            FontFamily = "FA",
            FontSize = IdiomSize(16, 20),
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        noteIcon.SetValue(Label.TextProperty, GetResource("IconNote"));
        var noteTap = new TapGestureRecognizer();
        noteIcon.GestureRecognizers.Add(noteTap);
        reasonLayout.Children.Add(noteIcon);

        var reasonFields = new StackLayout { Orientation = StackOrientation.Vertical };
        var reasonPicker = new Picker
        {
            Title = LanguageResource.RequestAllowanceChoseAllowance,
            FontSize = IdiomSize(16, 18),
            ItemDisplayBinding = new Binding("Reason")
        };
        reasonPicker.SetBinding(Picker.ItemsSourceProperty, "RequestReason");
        reasonPicker.SetBinding(Picker.SelectedItemProperty, "SelectedReason");
        // The note icon opens the reason picker beside it.
        noteTap.Tapped += (s, e) => reasonPicker.Focus();
        reasonFields.Children.Add(reasonPicker);

        var commentLayout = new StackLayout { Padding = new Thickness(0, 10, 0, 0) };
        commentLayout.SetBinding(IsVisibleProperty, "ShowReason");
        var commentEntry = new Entry
        {
            ClearButtonVisibility = ClearButtonVisibility.WhileEditing,
            FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Entry)),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            HorizontalTextAlignment = TextAlignment.Start,
            Keyboard = Keyboard.Text,
            Placeholder = LanguageResource.LeaveYourComment
        };
        commentEntry.SetBinding(Entry.TextProperty, new Binding("WorkerReason", BindingMode.TwoWay));
        commentLayout.Children.Add(commentEntry);
        reasonFields.Children.Add(commentLayout);
        reasonLayout.Children.Add(reasonFields);
        requestLayout.Children.Add(reasonLayout);

        var actionGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star)
            }
        };
        var busyIndicator = new ActivityIndicator
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Start
        };
        Grid.SetColumn(busyIndicator, 0);
        busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusyIndicator");
        busyIndicator.SetBinding(IsVisibleProperty, "IsBusyIndicator");
        actionGrid.Children.Add(busyIndicator);

        var addButton = new Button
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Style = GetResource("ButtonDefault") as Style,
            Text = LanguageResource.AddTime,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        Grid.SetColumn(addButton, 1);
        addButton.SetBinding(Button.CommandProperty, "AddRequestCommand");
        addButton.SetBinding(IsEnabledProperty, "AllowEdit");
        actionGrid.Children.Add(addButton);
        requestLayout.Children.Add(actionGrid);

        requestBorder.Content = requestLayout;
        content.Children.Add(requestBorder);

        // Cancel
        var cancelGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star)
            }
        };
        var cancelButton = new Button
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Style = GetResource("ButtonWhiteRed") as Style,
            Text = LanguageResource.Cancel
        };
        Grid.SetColumn(cancelButton, 0);
        cancelButton.SetBinding(Button.CommandProperty, "CancelCommand");
        cancelGrid.Children.Add(cancelButton);
        content.Children.Add(cancelGrid);

        Content = new ScrollView { Content = content };
    }

    /// <summary>
    /// Tablets get the second value, so IdiomSize(16, 18) gives 18 on a tablet and 16 on other
    /// devices.
    /// </summary>
    private static double IdiomSize(double phone, double tablet) =>
        DeviceInfo.Idiom == DeviceIdiom.Tablet ? tablet : phone;

    /// <summary>
    /// Returns null when there is no current application or the key is missing, so the "as" casts
    /// where it is called also give null.
    /// </summary>
    private static object GetResource(string key) =>
        Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value) ? value : null;

    private View LoadAttendanceTemplate()
    {
        var time = new Label { Padding = 5, FontSize = IdiomSize(16, 18) };
        // Times show on a 24-hour clock, so 7:05 PM reads 19:05.
        time.SetBinding(Label.TextProperty, new Binding("EventDateTime", stringFormat: "{0:HH:mm}"));
        time.SetBinding(Label.TextColorProperty, new Binding("ApproveStatusID", converter: GetResource("ApproveStatusColor") as IValueConverter));
        return time;
    }
}
