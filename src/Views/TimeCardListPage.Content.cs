/*
 * Builds the time-card list page in code, binding each control by path to the view model, which
 * becomes the page's binding context and is inherited by the layout. A comp-time summary that can
 * hide sits above a pull-to-refresh list.
 */
using MiriRo.ViewModels;

namespace MiriRo.Views;

[XamlFilePath("Views/TimeCardListPage.xaml")]
public partial class TimeCardListPage : ContentPage
{
	public TimeCardListPage(TimeCardListViewModel viewModel)
	{
		BindingContext = viewModel;
		InitializeComponent();
		// Replaces whatever content the XAML set with the code-built layout.
		Content = CreateContent();
	}

	private static View CreateContent()
	{
		var startDateLabel = new Label();
		startDateLabel.SetBinding(Label.TextProperty, new Binding("CompTime.StartDate", stringFormat: "{0:d}"));

		var balanceLabel = new Label();
		balanceLabel.SetBinding(Label.TextProperty, new Binding("CompTime.Balance"));

		var compTimeEventsButton = new Button();
		compTimeEventsButton.SetBinding(Button.CommandProperty, new Binding(nameof(TimeCardListViewModel.OpenComptimeEventsCommand)));

		var compTimeSection = new VerticalStackLayout
		{
			Children = { startDateLabel, balanceLabel, compTimeEventsButton }
		};
		// When hidden, the Auto row collapses and the list takes the whole page.
		compTimeSection.SetBinding(VisualElement.IsVisibleProperty, new Binding("CompTime.HasCompTime"));

		var timeCardList = new CollectionView
		{
			SelectionMode = SelectionMode.Single
		};
		timeCardList.SetBinding(ItemsView.EmptyViewProperty, new Binding(nameof(TimeCardListViewModel.EmptyView)));
		timeCardList.SetBinding(ItemsView.ItemsSourceProperty, new Binding(nameof(TimeCardListViewModel.TimeCards)));
		timeCardList.SetBinding(SelectableItemsView.SelectedItemProperty, new Binding(nameof(TimeCardListViewModel.SelectedTimeCard), BindingMode.TwoWay));
		// No command parameter is bound, so the command must read SelectedTimeCard, which the
		// two-way binding keeps current.
		timeCardList.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, new Binding(nameof(TimeCardListViewModel.OpenTimeCardCommand)));

		var refreshView = new RefreshView
		{
			Content = timeCardList
		};
		refreshView.SetBinding(RefreshView.CommandProperty, new Binding(nameof(TimeCardListViewModel.RefreshCommand)));
		// OneWay stops the pull gesture writing back, so the spinner ends only when the view model
		// clears IsRefreshing.
		refreshView.SetBinding(RefreshView.IsRefreshingProperty, new Binding(nameof(TimeCardListViewModel.IsRefreshing), BindingMode.OneWay));

		var layout = new Grid
		{
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Star)
			}
		};
		layout.Add(compTimeSection, 0, 0);
		layout.Add(refreshView, 0, 1);
		return layout;
	}
}
