/*
 * Shows one time card by taking a view model through the constructor, setting it as the binding
 * context and awaiting its LoadData each time the page appears. It also builds, in code, a
 * template for allowance request items: a bordered card with the allowance type, a status badge
 * colored from the approval status ID, a divider and the notes. Styles and the converter are found
 * by key, first in the page's resources, then in the application's.
 */
using MiriRo.Models;
using MiriRo.ViewModels;

namespace MiriRo.Views;

public partial class TimeCardItemPage : ContentPage
{
    public TimeCardItemPage(TimeCardItemViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // The cast relies on the binding context still being the view model set in the
        // constructor; loading here rather than once means the data is fetched again whenever the
        // page reappears.
        await ((TimeCardItemViewModel)BindingContext).LoadData();
    }

    private DataTemplate CreateAllowanceRequestTemplate()
    {
        return new DataTemplate(() =>
        {
            var typeLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = new OnIdiom<double> { Phone = 16, Tablet = 24 }
            };
            typeLabel.SetBinding(Label.TextProperty, nameof(AllowanceRequestModel.AllowanceType));

            var typeStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center
            };
            typeStack.Children.Add(typeLabel);

            var statusLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Colors.White,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.End
            };
            statusLabel.SetBinding(Label.TextProperty, nameof(AllowanceRequestModel.ApproveStatus));

            var statusBadge = new Border
            {
                Style = (Style)FindResource("badgeSuccess"),
                Content = statusLabel
            };
            // A binding set on the element takes precedence over a style setter, so the
            // converter's color replaces any background that badgeSuccess sets.
            statusBadge.SetBinding(VisualElement.BackgroundColorProperty,
                new Binding(nameof(AllowanceRequestModel.ApproveStatusID),
                    converter: (IValueConverter)FindResource("ApproveStatusColor")));

            var headerStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            headerStack.Children.Add(typeStack);
            headerStack.Children.Add(statusBadge);

            var line = new BoxView { Style = (Style)FindResource("line") };

            var notesLabel = new Label();
            notesLabel.SetBinding(Label.TextProperty, nameof(AllowanceRequestModel.AllowanceNotes));

            var notesStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            notesStack.Children.Add(notesLabel);

            var cardStack = new StackLayout();
            cardStack.Children.Add(headerStack);
            cardStack.Children.Add(line);
            cardStack.Children.Add(notesStack);

            var card = new Border
            {
                Style = (Style)FindResource("borderAttendance"),
                Content = cardStack
            };

            var root = new StackLayout { Spacing = 0 };
            root.Children.Add(card);
            return root;
        });
    }

    private object FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;
        // If Application.Current is null, the comparison with true fails, so a key found in
        // neither dictionary gives null.
        return Application.Current?.Resources.TryGetValue(key, out value) == true ? value : null;
    }
}
