/*
 * Builds, in code, the visual tree for one day of a time card. The tree is a bordered stack
 * holding a date header, a wages section that lists WageItems, and an attendances row of twelve
 * hour labels. Every binding is relative, so the returned tree shows whichever day object becomes
 * its binding context. Styles and converters come from FindResource, which checks root first, so
 * root must be set before LoadDataTemplate runs if its resources are to be found.
 */
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;

namespace MiriRo.Views;
public partial class TimeCardPage : global::Microsoft.Maui.Controls.ContentPage
{
	private sealed partial class DayTemplate
	{
		/// <summary>
		/// FindResource searches this element's Resources first. When it is null or not a
		/// VisualElement, only application resources are searched.
		/// </summary>
		internal object root;

		/// <summary>
		/// There are six in/out pairs in display order. Each path yields one label in the
		/// attendances row, placed left to right.
		/// </summary>
		private static readonly string[] AttendancePaths =
		{
			"IN1", "OUT1", "IN2", "OUT2", "IN3", "OUT3", "IN4", "OUT4", "IN5", "OUT5", "IN6", "OUT6",
		};

		internal object LoadDataTemplate()
		{
			var container = new StackLayout { Spacing = 0d };
			var border = new Border { Style = (Style)FindResource("borderAttendance") };
			var content = new StackLayout();

			var header = new StackLayout { Orientation = StackOrientation.Horizontal };
			var dateRow = new StackLayout
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Orientation = StackOrientation.Horizontal,
			};
			var dateLabel = CreateHeaderLabel();
			// "{0:M}" gives month and day only, and "{0:dddd}" below gives the full weekday
			// name, both in the current culture.
			dateLabel.SetBinding(Label.TextProperty, new Binding("BaseDate", stringFormat: "{0:M}"));
			dateRow.Children.Add(dateLabel);
			var separatorLabel = CreateHeaderLabel();
			separatorLabel.Text = "-";
			dateRow.Children.Add(separatorLabel);
			var dayLabel = CreateHeaderLabel();
			dayLabel.SetBinding(Label.TextProperty, new Binding("BaseDate", stringFormat: "{0:dddd}"));
			dateRow.Children.Add(dayLabel);
			header.Children.Add(dateRow);
			content.Children.Add(header);

			var wagesHeader = new StackLayout { Padding = new Thickness(0d, 10d, 0d, 0d) };
			// The wages heading's visibility follows the number of wage items, passed through the
			// ZeroToVisibility converter.
			wagesHeader.SetBinding(VisualElement.IsVisibleProperty,
				new Binding("WageItems.Count", converter: (IValueConverter)FindResource("ZeroToVisibility")));
			wagesHeader.VerticalOptions = LayoutOptions.Center;
			wagesHeader.Children.Add(CreateSectionLabel(global::MiriRo.Resources.LanguageResource.LanguageResource.Wages));
			wagesHeader.Children.Add(new BoxView { Style = (Style)FindResource("line") });
			content.Children.Add(wagesHeader);

			var wageListContainer = new StackLayout();
			var wageList = new CollectionView { BackgroundColor = Colors.Transparent };
			wageList.SetBinding(ItemsView.ItemsSourceProperty, new Binding("WageItems"));
			// Selection is turned off, so tapping a wage row never selects it.
			wageList.SelectionMode = SelectionMode.None;
			wageList.ItemTemplate = CreateWageItemTemplate();
			wageListContainer.Children.Add(wageList);
			content.Children.Add(wageListContainer);

			var attendancesHeader = new StackLayout
			{
				Padding = new Thickness(0d, 10d, 0d, 0d),
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Center,
			};
			attendancesHeader.Children.Add(CreateSectionLabel(global::MiriRo.Resources.LanguageResource.LanguageResource.Attendances));
			attendancesHeader.Children.Add(new BoxView { Style = (Style)FindResource("line") });
			content.Children.Add(attendancesHeader);

			var attendances = new StackLayout { Orientation = StackOrientation.Horizontal };
			foreach (var path in AttendancePaths)
			{
				var attendanceLabel = new Label { Style = (Style)FindResource("attendances") };
				// Each label binds its own path and formats the value with the FormatHour
				// converter.
				attendanceLabel.SetBinding(Label.TextProperty,
					new Binding(path, converter: (IValueConverter)FindResource("FormatHour")));
				attendances.Children.Add(attendanceLabel);
			}
			content.Children.Add(attendances);

			border.Content = content;
			container.Children.Add(border);
			return container;
		}

		private static Label CreateHeaderLabel()
		{
			var label = new Label
			{
				Padding = new Thickness(0d, 0d, 5d, 0d),
				FontAttributes = Microsoft.Maui.Controls.FontAttributes.Bold,
			};
			SetIdiomFontSize(label);
			return label;
		}

		private static Label CreateSectionLabel(string text)
		{
			var label = new Label
			{
				Margin = new Thickness(0d, 0d, 10d, 0d),
				FontAttributes = Microsoft.Maui.Controls.FontAttributes.Bold,
			};
			SetIdiomFontSize(label);
			label.Text = text;
			label.VerticalOptions = LayoutOptions.Center;
			return label;
		}

		/// <summary>
		/// Phones get 16 and tablets get 24. On any other idiom, such as desktop, the label keeps
		/// its default font size.
		/// </summary>
		private static void SetIdiomFontSize(Label label)
		{
			if (DeviceInfo.Idiom == DeviceIdiom.Phone)
				label.FontSize = 16d;
			else if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
				label.FontSize = 24d;
		}

		/// <summary>
		/// This returns the first match for the key, checking root's resources before the
		/// application's, so a root entry overrides an application entry with the same key. When
		/// neither has the key it returns null, and the callers' casts then yield a null style or
		/// converter.
		/// </summary>
		private object FindResource(string key)
		{
			if (root is VisualElement page && page.Resources.TryGetValue(key, out var value))
				return value;
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			return null;
		}
	}
}
