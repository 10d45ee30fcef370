/*
 * Builds in code the item template for the time card list. Each card is a bordered stack. It holds
 * a header with the month and year of FromDate and a signature icon, then rows for days, hours and
 * hour bank, then a nested list of WageItems. Every binding path resolves against the card item
 * that the list sets as BindingContext on the built view. Styles, colours and converters come from
 * FindResource, which checks the page's resources first and then the application's.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using MiriRo.Resources.LanguageResource;
using MiriRo.Services;
using MiriRo.ViewModels;
using static MiriRo.Views.TimeCardPage;

namespace MiriRo.Views
{
    public partial class TimeCardListPage : ContentPage
    {
        TimeCardListViewModel _parentViewModel;

        /// <summary>
        /// Looks a key up in the page's own ResourceDictionary first, so a page-level entry shadows
        /// an application entry with the same key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            // Fallback to the application dictionary; its indexer throws KeyNotFoundException when
            // the key is in neither dictionary, so a missing key fails while the item view is
            // being built.
            return App.Current.Resources[key];
        }

        private DataTemplate CreateTimeCardItemTemplate()
        {
            // The factory runs each time the list asks the template for a new item view, so every
            // element, binding and resource lookup below is created again for each realized card.
            return new DataTemplate(() =>
            {
                var itemLayout = new StackLayout
                {
                    BackgroundColor = Colors.Transparent,
                    Spacing = 0
                };

                // The list drives item selection through visual states on the template's root
                // element, so this state goes on itemLayout and not on the border.
                var selectedState = new VisualState { Name = "Selected" };
                // While selected, the root takes the AppBackgroundColor resource; otherwise it
                // keeps the Transparent colour set above.
                selectedState.Setters.Add(new Setter
                {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = FindResource("AppBackgroundColor")
                });
                // The group has to be named CommonStates for the Selected state to be found under
                // its standard name.
                var commonStates = new VisualStateGroup { Name = "CommonStates" };
                commonStates.States.Add(selectedState);
                VisualStateManager.GetVisualStateGroups(itemLayout).Add(commonStates);

                // The cast fails with InvalidCastException if the borderAttendance resource is not
                // a Style; the same holds for the other casts of looked-up resources below.
                var border = new Border
                {
                    Style = (Style)FindResource("borderAttendance")
                };

                var content = new StackLayout();

                // Header: period and signature status
                var header = new StackLayout();
                var headerRow = new StackLayout { Orientation = StackOrientation.Horizontal };

                var periodLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                var monthLabel = new Label
                {
                    Padding = new Thickness(0, 0, 5, 0),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = new OnIdiom<double> { Phone = 16, Tablet = 24 }
                };
                // The month and the year both come from FromDate, so a period that crosses the turn
                // of the year shows its starting month and year, for example Dec 2024 for a card
                // running from December 2024 to January 2025.
                monthLabel.SetBinding(Label.TextProperty, new Binding("FromDate", stringFormat: "{0:MMM}"));
                periodLayout.Children.Add(monthLabel);
                var yearLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = new OnIdiom<double> { Phone = 16, Tablet = 24 }
                };
                // Bound to FromDate like the month label, with only the four-digit year shown.
                yearLabel.SetBinding(Label.TextProperty, new Binding("FromDate", stringFormat: "{0:yyyy}"));
                periodLayout.Children.Add(yearLabel);
                headerRow.Children.Add(periodLayout);

                var signatureLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.End,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center
                };
                var signatureLabel = new Label
                {
                    FontFamily = "FA",
                    HorizontalOptions = LayoutOptions.End
                };
                // Font size is resolved once at creation from the platform's Medium named size for
                // a Label, not from the OnIdiom values used by the header labels.
                signatureLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, signatureLabel.GetType());
                // SignatureIcon turns the status ID into text, which is drawn in the FA font
                // family set above, so each status appears as that font's glyph.
                signatureLabel.SetBinding(Label.TextProperty, new Binding("EmployeeSignatureStatusID", converter: (IValueConverter)FindResource("SignatureIcon")));
                // The colour is fixed and does not change with the signature status.
                signatureLabel.TextColor = (Color)FindResource("RedDark");
                signatureLayout.Children.Add(signatureLabel);
                headerRow.Children.Add(signatureLayout);
                header.Children.Add(headerRow);

                // A separator styled by the shared line resource closes the header; the wages
                // section uses the same style.
                header.Children.Add(new BoxView { Style = (Style)FindResource("line") });
                content.Children.Add(header);

                // Worked days
                var daysRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                daysRow.Children.Add(new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Text = "Dias trabalhados"
                });
                var daysValues = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.End,
                    Orientation = StackOrientation.Horizontal
                };
                // AttendedDays is bound without a converter, so it shows its default string form.
                // The row then reads, for example, 20 de 22 for 20 attended and 22 regular days.
                var attendedDaysLabel = new Label { Padding = new Thickness(0, 0, 5, 0) };
                attendedDaysLabel.SetBinding(Label.TextProperty, new Binding("AttendedDays"));
                daysValues.Children.Add(attendedDaysLabel);
                daysValues.Children.Add(new Label
                {
                    Padding = new Thickness(0, 0, 5, 0),
                    Text = "de"
                });
                var regularDaysLabel = new Label();
                regularDaysLabel.SetBinding(Label.TextProperty, new Binding("RegularDays"));
                daysValues.Children.Add(regularDaysLabel);
                daysRow.Children.Add(daysValues);
                content.Children.Add(daysRow);

                // Worked hours
                var hoursRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                hoursRow.Children.Add(new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Text = "Horas trabalhadas"
                });
                var hoursValues = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.End,
                    Orientation = StackOrientation.Horizontal
                };
                var workedHoursLabel = new Label { Padding = new Thickness(0, 0, 5, 0) };
                // Worked hours, regular hours and hour bank all go through the same NumberToHour
                // converter, so the three values share one format.
                workedHoursLabel.SetBinding(Label.TextProperty, new Binding("WorkedHours", converter: (IValueConverter)FindResource("NumberToHour")));
                hoursValues.Children.Add(workedHoursLabel);
                hoursValues.Children.Add(new Label
                {
                    Padding = new Thickness(0, 0, 5, 0),
                    Text = "de"
                });
                var regularHoursLabel = new Label();
                regularHoursLabel.SetBinding(Label.TextProperty, new Binding("RegularHours", converter: (IValueConverter)FindResource("NumberToHour")));
                hoursValues.Children.Add(regularHoursLabel);
                hoursRow.Children.Add(hoursValues);
                content.Children.Add(hoursRow);

                // Hour bank, hidden when zero
                var compTimeRow = new StackLayout();
                // Visibility and the value label below both bind to CompTime, so showing the row
                // and its text follow the same property.
                compTimeRow.SetBinding(VisualElement.IsVisibleProperty, new Binding("CompTime", converter: (IValueConverter)FindResource("ZeroToVisibility")));
                compTimeRow.Orientation = StackOrientation.Horizontal;
                compTimeRow.Children.Add(new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Text = "Banco de horas"
                });
                var compTimeLabel = new Label { HorizontalOptions = LayoutOptions.End };
                compTimeLabel.SetBinding(Label.TextProperty, new Binding("CompTime", converter: (IValueConverter)FindResource("NumberToHour")));
                compTimeRow.Children.Add(compTimeLabel);
                content.Children.Add(compTimeRow);

                // Wages
                var wagesHeader = new StackLayout { Padding = new Thickness(0, 10, 0, 0) };
                wagesHeader.Children.Add(new Label
                {
                    Margin = new Thickness(0, 0, 10, 0),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = new OnIdiom<double> { Phone = 14, Tablet = 18 },
                    Text = LanguageResource.Wages,
                    VerticalOptions = LayoutOptions.Center
                });
                wagesHeader.Children.Add(new BoxView { Style = (Style)FindResource("line") });
                content.Children.Add(wagesHeader);

                var wagesLayout = new StackLayout();
                // Transparent background lets the card's border style show through behind the wage
                // rows.
                var wagesList = new CollectionView { BackgroundColor = Colors.Transparent };
                // The ItemsSource path is resolved against the card item, so each card lists only
                // its own wage items.
                wagesList.SetBinding(ItemsView.ItemsSourceProperty, new Binding("WageItems"));
                // Selection is turned off so taps on wage rows do not select inside the nested
                // list; the visual-state selection above belongs only to the outer card.
                wagesList.SelectionMode = SelectionMode.None;
                wagesList.ItemTemplate = CreateWageItemTemplate();
                wagesLayout.Children.Add(wagesList);
                content.Children.Add(wagesLayout);

                // The border wraps all sections, and itemLayout is returned as the root because it
                // carries the Selected visual state.
                border.Content = content;
                itemLayout.Children.Add(border);
                return itemLayout;
            });
        }
    }
}
