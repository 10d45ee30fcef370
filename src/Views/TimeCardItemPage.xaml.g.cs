using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;

namespace MiriRo.Views;

public partial class TimeCardItemPage : ContentPage {
	private void InitializeComponent() {
		ResourceDictionary resources = Application.Current.Resources;

		INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
		NameScope.SetNameScope(this, nameScope);

		Padding = new OnIdiom<Thickness> { Phone = new Thickness(10, 10, 10, 10), Tablet = new Thickness(25, 10, 25, 10) };
		SetValue(BackgroundColorProperty, resources["TWGray50"]);

		var stackHolderMain = new StackLayout();

		// Day header
		var border = new Border { Style = (Style)resources["borderAttendance"] };
		var stack = new StackLayout();

		var stackHolder = new StackLayout {
			HorizontalOptions = LayoutOptions.Center,
			Orientation = StackOrientation.Horizontal
		};
		var labelText = new Label {
			FontAttributes = FontAttributes.Bold,
			FontSize = new OnIdiom<double> { Phone = 16, Tablet = 24 }
		};
		labelText.SetBinding(Label.TextProperty, new Binding("TimeCardItem.BaseDate", stringFormat: "{0:D}"));
		stackHolder.Children.Add(labelText);
		stack.Children.Add(stackHolder);

		var line = new BoxView { Style = (Style)resources["line"] };
		stack.Children.Add(line);

		var stackHeader = new StackLayout { Orientation = StackOrientation.Horizontal };
		var labelInfo = new Label {
			HorizontalOptions = LayoutOptions.StartAndExpand,
			Text = "Folha processada em"
		};
		stackHeader.Children.Add(labelInfo);
		var labelDate = new Label { HorizontalOptions = LayoutOptions.End };
		labelDate.SetBinding(Label.TextProperty, new Binding("TimeCard.ProcessDate", stringFormat: "{0:g}"));
		stackHeader.Children.Add(labelDate);
		stack.Children.Add(stackHeader);

		border.Content = stack;
		stackHolderMain.Children.Add(border);

		// Attendances
		var borderModalidades = new Border { Style = (Style)resources["borderAttendance"] };
		var stackModalidades = new StackLayout();

		var stackHeaderModalidades = new StackLayout {
			HorizontalOptions = LayoutOptions.Center,
			Orientation = StackOrientation.Horizontal
		};
		var labelTextModalidades = new Label {
			FontAttributes = FontAttributes.Bold,
			FontSize = new OnIdiom<double> { Phone = 16, Tablet = 24 },
			Text = global::MiriRo.Resources.LanguageResource.LanguageResource.Attendances
		};
		stackHeaderModalidades.Children.Add(labelTextModalidades);
		stackModalidades.Children.Add(stackHeaderModalidades);

		var lineModalidades = new BoxView { Style = (Style)resources["line"] };
		stackModalidades.Children.Add(lineModalidades);

		var formatHour = (IValueConverter)resources["FormatHour"];

		Label CreateHourLabel(string path) {
			var label = new Label {
				Padding = new Thickness(0, 0, 5, 0),
				LineBreakMode = LineBreakMode.NoWrap
			};
			label.SetBinding(Label.TextProperty, new Binding(path, converter: formatHour));
			return label;
		}

		var stackModalidadesInfo = new StackLayout { Orientation = StackOrientation.Horizontal };
		for (int i = 1; i <= 3; i++) {
			stackModalidadesInfo.Children.Add(CreateHourLabel($"TimeCardItem.IN{i}"));
			stackModalidadesInfo.Children.Add(CreateHourLabel($"TimeCardItem.OUT{i}"));
		}
		stackModalidades.Children.Add(stackModalidadesInfo);

		var stackModalidadesAux = new StackLayout { Orientation = StackOrientation.Horizontal };
		for (int i = 4; i <= 6; i++) {
			stackModalidadesAux.Children.Add(CreateHourLabel($"TimeCardItem.IN{i}"));
			stackModalidadesAux.Children.Add(CreateHourLabel($"TimeCardItem.OUT{i}"));
		}
		stackModalidades.Children.Add(stackModalidadesAux);

		borderModalidades.Content = stackModalidades;
		stackHolderMain.Children.Add(borderModalidades);

		// Justifications
		var borderFoot = new Border { Style = (Style)resources["borderAttendance"] };
		var stackFoot = new StackLayout();

		var stackFootInfo = new StackLayout {
			HorizontalOptions = LayoutOptions.Center,
			Orientation = StackOrientation.Horizontal
		};
		var labelFootInfo = new Label {
			FontAttributes = FontAttributes.Bold,
			FontSize = new OnIdiom<double> { Phone = 16, Tablet = 24 },
			Text = global::MiriRo.Resources.LanguageResource.LanguageResource.Justifications
		};
		stackFootInfo.Children.Add(labelFootInfo);
		stackFoot.Children.Add(stackFootInfo);

		var lineFoot = new BoxView { Style = (Style)resources["line"] };
		stackFoot.Children.Add(lineFoot);

		var collectionView = new CollectionView { BackgroundColor = Colors.Transparent };
		collectionView.SetBinding(ItemsView.EmptyViewProperty, new Binding("EmptyView"));
		collectionView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("AllowanceRequests"));
		collectionView.SetBinding(SelectableItemsView.SelectedItemProperty, new Binding("SelectedAllowanceRequest", BindingMode.TwoWay));
		collectionView.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, new Binding("OpenViewAllowanceCommand"));
		collectionView.SelectionMode = SelectionMode.Single;

		collectionView.ItemTemplate = CreateAllowanceRequestTemplate();
		stackFoot.Children.Add(collectionView);

		borderFoot.Content = stackFoot;
		stackHolderMain.Children.Add(borderFoot);

		// Day details button
		var stackHolderItem = new StackLayout {
			Padding = new Thickness(10),
			HorizontalOptions = LayoutOptions.Center,
			Orientation = StackOrientation.Horizontal
		};
		var dayDetailsButton = new Button();
		dayDetailsButton.SetBinding(Button.CommandProperty, new Binding("OpenDayDetailsCommand"));
		dayDetailsButton.Style = (Style)resources["ButtonPrimary"];
		dayDetailsButton.Text = global::MiriRo.Resources.LanguageResource.LanguageResource.DayDetails;
		stackHolderItem.Children.Add(dayDetailsButton);
		stackHolderMain.Children.Add(stackHolderItem);

		Content = stackHolderMain;
	}
}
