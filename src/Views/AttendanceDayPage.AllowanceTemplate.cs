/*
 * Builds, in code, a card for one allowance request, and resolves its bindings against whatever
 * BindingContext the returned view receives, by the property names of AllowanceRequestModel. A
 * header row pairs the bold allowance type with a status badge. A separator line and a notes row
 * follow. All of it sits inside a styled border. Styles and the status color converter are looked
 * up by resource key.
 */
namespace MiriRo.Views;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using MiriRo.Models;

public partial class AttendanceDayPage : ContentPage
{
    /// <summary>
    /// Each call builds a new, independent tree, so each item that uses it gets its own controls
    /// and binding context.
    /// </summary>
    private View LoadAllowanceRequestTemplate()
    {
        var typeLabel = new Label
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
        };
        typeLabel.SetBinding(Label.TextProperty, nameof(AllowanceRequestModel.AllowanceType));

        var typeLayout = new StackLayout
        {
            HorizontalOptions = LayoutOptions.StartAndExpand,
            Orientation = StackOrientation.Horizontal,
            VerticalOptions = LayoutOptions.Center
        };
        typeLayout.Children.Add(typeLabel);

        var statusLabel = new Label
        {
            FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
            TextColor = Colors.White,
            VerticalOptions = LayoutOptions.Center,
            VerticalTextAlignment = TextAlignment.End
        };
        statusLabel.SetBinding(Label.TextProperty, nameof(AllowanceRequestModel.ApproveStatus));

        // The badge text shows ApproveStatus, but its color comes from a separate ID property. The
        // two must stay consistent in the model.
        var statusBorder = new Border
        {
            Style = (Style)FindResource("badgeSuccess"),
            Content = statusLabel
        };
        // This binding sets BackgroundColor directly on the element, so it takes precedence over
        // any background the badgeSuccess style sets.
        statusBorder.SetBinding(VisualElement.BackgroundColorProperty,
            new Binding(nameof(AllowanceRequestModel.ApproveStatusID),
                converter: (IValueConverter)FindResource("ApproveStatusColor")));

        var headerLayout = new StackLayout
        {
            Orientation = StackOrientation.Horizontal
        };
        headerLayout.Children.Add(typeLayout);
        headerLayout.Children.Add(statusBorder);

        var line = new BoxView
        {
            Style = (Style)FindResource("line")
        };

        var notesLabel = new Label();
        notesLabel.SetBinding(Label.TextProperty, nameof(AllowanceRequestModel.AllowanceNotes));

        var notesLayout = new StackLayout
        {
            Orientation = StackOrientation.Horizontal
        };
        notesLayout.Children.Add(notesLabel);

        var cardLayout = new StackLayout();
        cardLayout.Children.Add(headerLayout);
        cardLayout.Children.Add(line);
        cardLayout.Children.Add(notesLayout);

        var cardBorder = new Border
        {
            Style = (Style)FindResource("borderAttendance"),
            Content = cardLayout
        };

        var root = new StackLayout
        {
            Spacing = 0d
        };
        root.Children.Add(cardBorder);
        return root;
    }
}
