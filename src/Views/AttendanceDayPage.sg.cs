using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;

namespace MiriRo.Views;

public partial class AttendanceDayPage : ContentPage
{
	/// <summary>
	/// Builds the page tree in code; bound properties resolve against the page's BindingContext at
	/// runtime.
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
		var attendanceTemplate = new DataTemplate();
		var loadingIndicator = new ActivityIndicator();
		var allowanceBorder = new Border();
		var allowanceLayout = new StackLayout();
		var allowanceHeader = new StackLayout();
		var allowanceLabel = new Label();
		var allowanceLine = new BoxView();
		var allowanceCollection = new CollectionView();
		var allowanceTemplate = new DataTemplate();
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

		var attendanceTemplateLoader = new cn
		{
			_scope0 = nameScope, _scope1 = nameScope, _scope2 = nameScope, _scope3 = nameScope, _scope4 = nameScope, _scope5 = nameScope, _scope6 = nameScope, _scope7 = nameScope, _scope8 = nameScope, _scope9 = nameScope,
			_scope10 = nameScope, _scope11 = nameScope, _scope12 = nameScope, _scope13 = nameScope, _scope14 = nameScope, _scope15 = nameScope, _scope16 = nameScope, _scope17 = nameScope, _scope18 = nameScope, _scope19 = nameScope,
			_scope20 = nameScope, _scope21 = nameScope, _scope22 = nameScope, _scope23 = nameScope, _scope24 = nameScope, _scope25 = nameScope, _scope26 = nameScope, _scope27 = nameScope, _scope28 = nameScope, _scope29 = nameScope,
			_scope30 = nameScope, _scope31 = nameScope, _scope32 = nameScope, _scope33 = nameScope, _scope34 = nameScope, _scope35 = nameScope, _scope36 = nameScope, _scope37 = nameScope, _scope38 = nameScope, _scope39 = nameScope,
			_scope40 = nameScope, _scope41 = nameScope, _scope42 = nameScope, _scope43 = nameScope, _scope44 = nameScope, _scope45 = nameScope, _scope46 = nameScope, _scope47 = nameScope, _scope48 = nameScope, _scope49 = nameScope,
			_scope50 = nameScope, _scope51 = nameScope, _scope52 = nameScope, _scope53 = nameScope, _scope54 = nameScope, _scope55 = nameScope, _scope56 = nameScope, _scope57 = nameScope, _scope58 = nameScope, _scope59 = nameScope,
			_scope60 = nameScope, _scope61 = nameScope, _scope62 = nameScope, _scope63 = nameScope, _scope64 = nameScope, _scope65 = nameScope, _scope66 = nameScope, _scope67 = nameScope, _scope68 = nameScope, _scope69 = nameScope,
			_scope70 = nameScope, _scope71 = nameScope, _scope72 = nameScope, _scope73 = nameScope, _scope74 = nameScope, _scope75 = nameScope, _scope76 = nameScope, _scope77 = nameScope, _scope78 = nameScope, _scope79 = nameScope,
			_scope80 = nameScope, _scope81 = nameScope, _scope82 = nameScope, _scope83 = nameScope, _scope84 = nameScope, _scope85 = nameScope, _scope86 = nameScope, _scope87 = nameScope, _scope88 = nameScope, _scope89 = nameScope,
			_scope90 = nameScope, _scope91 = nameScope, _scope92 = nameScope, _scope93 = nameScope, _scope94 = nameScope, _scope95 = nameScope, _scope96 = nameScope, _scope97 = nameScope, _scope98 = nameScope, _scope99 = nameScope,
			_scope100 = nameScope, _scope101 = nameScope, _scope102 = nameScope, _scope103 = nameScope, _scope104 = nameScope, _scope105 = nameScope, _scope106 = nameScope, _scope107 = nameScope, _scope108 = nameScope, _scope109 = nameScope,
			_scope110 = nameScope, _scope111 = nameScope, _scope112 = nameScope, _scope113 = nameScope,
			parentValues = new object[] { attendanceTemplate, colView, attendanceLayout, attendanceBorder, content, scrollView, refreshView, this },
			root = this
		};
		attendanceTemplate.LoadTemplate = attendanceTemplateLoader.LoadDataTemplate;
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

		var allowanceTemplateLoader = new co
		{
			_scope0 = nameScope, _scope1 = nameScope, _scope2 = nameScope, _scope3 = nameScope, _scope4 = nameScope, _scope5 = nameScope, _scope6 = nameScope, _scope7 = nameScope, _scope8 = nameScope, _scope9 = nameScope,
			_scope10 = nameScope, _scope11 = nameScope, _scope12 = nameScope, _scope13 = nameScope, _scope14 = nameScope, _scope15 = nameScope, _scope16 = nameScope, _scope17 = nameScope, _scope18 = nameScope, _scope19 = nameScope,
			_scope20 = nameScope, _scope21 = nameScope, _scope22 = nameScope, _scope23 = nameScope, _scope24 = nameScope, _scope25 = nameScope, _scope26 = nameScope, _scope27 = nameScope, _scope28 = nameScope, _scope29 = nameScope,
			_scope30 = nameScope, _scope31 = nameScope, _scope32 = nameScope, _scope33 = nameScope, _scope34 = nameScope, _scope35 = nameScope, _scope36 = nameScope, _scope37 = nameScope, _scope38 = nameScope, _scope39 = nameScope,
			_scope40 = nameScope, _scope41 = nameScope, _scope42 = nameScope, _scope43 = nameScope, _scope44 = nameScope, _scope45 = nameScope, _scope46 = nameScope, _scope47 = nameScope, _scope48 = nameScope, _scope49 = nameScope,
			_scope50 = nameScope, _scope51 = nameScope, _scope52 = nameScope, _scope53 = nameScope, _scope54 = nameScope, _scope55 = nameScope, _scope56 = nameScope, _scope57 = nameScope, _scope58 = nameScope, _scope59 = nameScope,
			_scope60 = nameScope, _scope61 = nameScope, _scope62 = nameScope, _scope63 = nameScope, _scope64 = nameScope, _scope65 = nameScope, _scope66 = nameScope, _scope67 = nameScope, _scope68 = nameScope, _scope69 = nameScope,
			_scope70 = nameScope, _scope71 = nameScope, _scope72 = nameScope, _scope73 = nameScope, _scope74 = nameScope, _scope75 = nameScope, _scope76 = nameScope, _scope77 = nameScope, _scope78 = nameScope, _scope79 = nameScope,
			_scope80 = nameScope, _scope81 = nameScope, _scope82 = nameScope, _scope83 = nameScope, _scope84 = nameScope, _scope85 = nameScope, _scope86 = nameScope, _scope87 = nameScope, _scope88 = nameScope, _scope89 = nameScope,
			_scope90 = nameScope, _scope91 = nameScope, _scope92 = nameScope, _scope93 = nameScope, _scope94 = nameScope, _scope95 = nameScope, _scope96 = nameScope, _scope97 = nameScope, _scope98 = nameScope, _scope99 = nameScope,
			_scope100 = nameScope, _scope101 = nameScope, _scope102 = nameScope, _scope103 = nameScope, _scope104 = nameScope, _scope105 = nameScope, _scope106 = nameScope, _scope107 = nameScope, _scope108 = nameScope, _scope109 = nameScope,
			_scope110 = nameScope, _scope111 = nameScope, _scope112 = nameScope, _scope113 = nameScope,
			parentValues = new object[] { allowanceTemplate, allowanceCollection, allowanceLayout, allowanceBorder, content, scrollView, refreshView, this },
			root = this
		};
		allowanceTemplate.LoadTemplate = allowanceTemplateLoader.LoadDataTemplate;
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
