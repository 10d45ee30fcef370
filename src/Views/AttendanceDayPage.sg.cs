/*
 * Builds the page in code: a pull-to-refresh scroll holding attendance and allowance cards and two
 * buttons, all bound by property name.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;

namespace MiriRo.Views;

public partial class AttendanceDayPage : ContentPage
{
	private CollectionView colView;

	/// <summary>
	/// Sets colView and registers it by name, so it can be treated as non-null afterwards.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(colView))]
	private void InitializeComponent()
	{
		INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
		NameScope.SetNameScope(this, nameScope);

		var refreshView = new RefreshView();
		var scrollView = new ScrollView();
		var content = new StackLayout();
		var attendanceBorder = new Border();
		var attendanceLayout = new StackLayout();
		var headerGrid = new Grid();
		var dateLabel = new Label();
		var helpLabel = new Label();
		var attendanceLine = new BoxView();
		var attendanceTemplate = new DataTemplate(CreateAttendanceItem);
		var loadingIndicator = new ActivityIndicator();
		var allowanceBorder = new Border();
		var allowanceLayout = new StackLayout();
		var allowanceHeader = new StackLayout();
		var allowanceLabel = new Label();
		var allowanceLine = new BoxView();
		var allowanceCollection = new CollectionView();
		var allowanceTemplate = new DataTemplate(LoadAllowanceRequestTemplate);
		var buttonGrid = new Grid();
		var addTimeButton = new Button();
		var addAllowanceButton = new Button();

		colView = new CollectionView();
		nameScope.RegisterName("colView", colView);
		colView.StyleId ??= "colView";

		var resources = Application.Current!.Resources;

		Padding = DeviceInfo.Idiom == DeviceIdiom.Phone
			? new Thickness(10, 10, 10, 10)
			: DeviceInfo.Idiom == DeviceIdiom.Tablet
				? new Thickness(25, 10, 25, 10)
				: default;
		BackgroundColor = (Color)resources["TWGray50"];

		refreshView.SetBinding(RefreshView.CommandProperty, new Binding("RefreshCommand"));
		refreshView.SetBinding(RefreshView.IsRefreshingProperty, new Binding("IsRefreshing", BindingMode.OneWay));

		attendanceBorder.Style = (Style)resources["borderAttendance"];
		attendanceLayout.BackgroundColor = Colors.White;

		headerGrid.Padding = new Thickness(10, 5, 10, 5);
		headerGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
		headerGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));

		Grid.SetColumn(dateLabel, 0);
		dateLabel.FontAttributes = FontAttributes.Bold;
		dateLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, dateLabel.GetType());
		dateLabel.SetBinding(Label.TextProperty, new Binding("GroupedAttendance.BaseDate", stringFormat: "{0:D}"));
		dateLabel.VerticalOptions = LayoutOptions.Center;
		headerGrid.Children.Add(dateLabel);

		Grid.SetColumn(helpLabel, 1);
		helpLabel.FontFamily = "FA";
		helpLabel.FontSize = 16d;
		helpLabel.HorizontalOptions = LayoutOptions.End;
		helpLabel.SetValue(Label.TextProperty, resources["IconQuestion"]);
		helpLabel.TextColor = (Color)resources["TWGray600"];
		helpLabel.VerticalOptions = LayoutOptions.Center;
		headerGrid.Children.Add(helpLabel);
		attendanceLayout.Children.Add(headerGrid);

		attendanceLine.Style = (Style)resources["line"];
		attendanceLayout.Children.Add(attendanceLine);

		colView.BackgroundColor = Colors.White;
		colView.ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems;
		colView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("GroupedAttendance.Events"));
		colView.MinimumHeightRequest = 50d;

		colView.ItemTemplate = attendanceTemplate;
		attendanceLayout.Children.Add(colView);
		attendanceBorder.Content = attendanceLayout;
		content.Children.Add(attendanceBorder);

		loadingIndicator.HorizontalOptions = LayoutOptions.Center;
		loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsLoadingAllowances"));
		loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoadingAllowances"));
		loadingIndicator.VerticalOptions = LayoutOptions.Start;
		content.Children.Add(loadingIndicator);

		allowanceBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowAllowances"));
		allowanceBorder.Style = (Style)resources["borderAttendance"];

		allowanceHeader.HorizontalOptions = LayoutOptions.Center;
		allowanceHeader.Orientation = StackOrientation.Horizontal;
		allowanceLabel.FontAttributes = FontAttributes.Bold;
		allowanceLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, allowanceLabel.GetType());
		allowanceLabel.Text = global::MiriRo.Resources.LanguageResource.LanguageResource.Justifications;
		allowanceHeader.Children.Add(allowanceLabel);
		allowanceLayout.Children.Add(allowanceHeader);

		allowanceLine.Style = (Style)resources["line"];
		allowanceLayout.Children.Add(allowanceLine);

		allowanceCollection.BackgroundColor = Colors.Transparent;
		allowanceCollection.SetBinding(ItemsView.ItemsSourceProperty, new Binding("AllowanceRequests"));
		allowanceCollection.SetBinding(SelectableItemsView.SelectedItemProperty, new Binding("SelectedAllowanceRequest", BindingMode.TwoWay));
		allowanceCollection.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, new Binding("OpenViewAllowanceCommand"));
		allowanceCollection.SelectionMode = SelectionMode.Single;

		allowanceCollection.ItemTemplate = allowanceTemplate;
		allowanceLayout.Children.Add(allowanceCollection);
		allowanceBorder.Content = allowanceLayout;
		content.Children.Add(allowanceBorder);

		buttonGrid.ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star));

		Grid.SetColumn(addTimeButton, 0);
		addTimeButton.Margin = new Thickness(0, 0, 10, 0);
		addTimeButton.SetBinding(Button.CommandProperty, new Binding("AddTimeCommand"));
		addTimeButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("EnableAddAttendances"));
		addTimeButton.Style = (Style)resources["ButtonPrimary"];
		addTimeButton.Text = global::MiriRo.Resources.LanguageResource.LanguageResource.AddTime;
		buttonGrid.Children.Add(addTimeButton);

		Grid.SetColumn(addAllowanceButton, 1);
		addAllowanceButton.Margin = new Thickness(10, 0, 0, 0);
		addAllowanceButton.SetBinding(Button.CommandProperty, new Binding("AddAllowanceCommand"));
		addAllowanceButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("EnableAddAllowances"));
		addAllowanceButton.Style = (Style)resources["ButtonPrimary"];
		addAllowanceButton.Text = global::MiriRo.Resources.LanguageResource.LanguageResource.RequestAllowanceAdd;
		buttonGrid.Children.Add(addAllowanceButton);
		content.Children.Add(buttonGrid);

		scrollView.Content = content;
		refreshView.Content = scrollView;
		Content = refreshView;
	}
}
