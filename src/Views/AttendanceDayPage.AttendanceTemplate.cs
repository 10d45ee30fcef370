/*
 * Builds in code the view for one attendance entry: a status icon, the event and discard times,
 * the worker and manager reasons, and a chevron. Each part binds to the entry in the row's binding
 * context. Taps go to the OpenEventCommand of colView's binding context, with the entry as
 * parameter. Fonts, colours, icons and converters come from FindResource.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace MiriRo.Views;

public partial class AttendanceDayPage : ContentPage
{
	private View CreateAttendanceItem()
	{
		var item = new ContentView();
		// Each call to CreateOpenEventTap returns a new recognizer, so the row, the time label and
		// the chevron each get their own.
		item.GestureRecognizers.Add(CreateOpenEventTap());

		// The star column takes the remaining width for the details, and the auto column fits the
		// chevron.
		var grid = new Grid
		{
			Padding = new Thickness(5),
			ColumnDefinitions =
			{
				new ColumnDefinition { Width = GridLength.Star },
				new ColumnDefinition { Width = GridLength.Auto }
			}
		};

		var stack = new StackLayout { Orientation = StackOrientation.Horizontal };
		Grid.SetColumn(stack, 0);

		var statusIcon = new Label
		{
			Padding = new Thickness(0, 0, 0, 0),
			FontFamily = "FA",
			FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
		};
		statusIcon.SetValue(Label.TextProperty, FindResource("IconClock"));
		// The clock glyph is fixed, and only its colour follows ApproveStatusID through the
		// converter.
		statusIcon.SetBinding(Label.TextColorProperty, new Binding("ApproveStatusID", converter: (IValueConverter)FindResource("ApproveStatusColor")));
		statusIcon.VerticalOptions = LayoutOptions.Center;
		stack.Children.Add(statusIcon);

		var eventTime = new Label
		{
			Padding = new Thickness(5, 0, 0, 0),
			FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
		};
		// An EventDateTime of 14:05:30 shows as 14:05, and the trigger added below hides the label
		// while the value is null.
		eventTime.SetBinding(Label.TextProperty, new Binding("EventDateTime", stringFormat: "{0:HH:mm}"));
		eventTime.SetValue(Label.TextColorProperty, FindResource("BlueDark"));
		eventTime.VerticalOptions = LayoutOptions.Center;
		eventTime.Triggers.Add(HideWhenNull("EventDateTime"));
		eventTime.GestureRecognizers.Add(CreateOpenEventTap());
		stack.Children.Add(eventTime);

		var discardedTime = new Label
		{
			Padding = new Thickness(0, 0, 0, 0),
			FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
		};
		discardedTime.SetBinding(Label.TextProperty, new Binding("DateDiscarded", stringFormat: "{0:HH:mm}"));
		discardedTime.SetValue(Label.TextColorProperty, FindResource("Gray"));
		discardedTime.VerticalOptions = LayoutOptions.Center;
		discardedTime.Triggers.Add(HideWhenNull("DateDiscarded"));
		stack.Children.Add(discardedTime);

		stack.Children.Add(CreateReasonLabel("WorkerReason"));
		stack.Children.Add(CreateReasonLabel("ManagerReason"));

		grid.Children.Add(stack);

		var chevron = new Label
		{
			Padding = new Thickness(0, 0, 0, 0),
			FontFamily = "FA",
			FontSize = 20d
		};
		Grid.SetColumn(chevron, 1);
		chevron.SetValue(Label.TextProperty, FindResource("IconChevron"));
		chevron.SetValue(Label.TextColorProperty, FindResource("TWGray600"));
		chevron.GestureRecognizers.Add(CreateOpenEventTap());
		grid.Children.Add(chevron);

		item.Content = grid;
		return item;
	}

	private Label CreateReasonLabel(string path)
	{
		var label = new Label
		{
			Padding = new Thickness(5, 0, 0, 0),
			FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
		};
		// The label is visible only when the reason has non-whitespace text, and the shown text
		// passes through the truncating converter.
		label.SetBinding(VisualElement.IsVisibleProperty, new Binding(path, converter: (IValueConverter)FindResource("IsStringNotNullOrWhiteSpace")));
		label.SetBinding(Label.TextProperty, new Binding(path, converter: (IValueConverter)FindResource("TruncateText")));
		label.SetValue(Label.TextColorProperty, FindResource("TWGray600"));
		label.VerticalOptions = LayoutOptions.End;
		return label;
	}

	private TapGestureRecognizer CreateOpenEventTap()
	{
		var tap = new TapGestureRecognizer();
		// The source is colView, so the command comes from the page-level context rather than the
		// entry, while "." passes the entry itself.
		tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenEventCommand", source: colView));
		tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
		return tap;
	}

	private static DataTrigger HideWhenNull(string path)
	{
		var trigger = new DataTrigger(typeof(Label))
		{
			Binding = new Binding(path),
			Value = null
		};
		trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
		return trigger;
	}

	private object FindResource(string key)
	{
		// Page resources take precedence over application ones, and a key found in neither yields
		// null.
		if (Resources.TryGetValue(key, out var value))
			return value;
		if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
			return value;
		return null;
	}
}
