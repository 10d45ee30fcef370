using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;

namespace MiriRo.Views;

public partial class TimeCardItemPage : ContentPage {
	private void InitializeComponent() {
		ResourceDictionary resources = Application.Current.Resources;

		NameScope scope1 = (NameScope)(NameScope.GetNameScope(this) ?? new NameScope());
		NameScope.SetNameScope(this, scope1);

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

		var dataTemplate = new DataTemplate();
		TimeCardItemPage.ef ef0 = new TimeCardItemPage.ef();
		ef0._scope0 = scope1;
		ef0._scope1 = scope1;
		ef0._scope2 = scope1;
		ef0._scope3 = scope1;
		ef0._scope4 = scope1;
		ef0._scope5 = scope1;
		ef0._scope6 = scope1;
		ef0._scope7 = scope1;
		ef0._scope8 = scope1;
		ef0._scope9 = scope1;
		ef0._scope10 = scope1;
		ef0._scope11 = scope1;
		ef0._scope12 = scope1;
		ef0._scope13 = scope1;
		ef0._scope14 = scope1;
		ef0._scope15 = scope1;
		ef0._scope16 = scope1;
		ef0._scope17 = scope1;
		ef0._scope18 = scope1;
		ef0._scope19 = scope1;
		ef0._scope20 = scope1;
		ef0._scope21 = scope1;
		ef0._scope22 = scope1;
		ef0._scope23 = scope1;
		ef0._scope24 = scope1;
		ef0._scope25 = scope1;
		ef0._scope26 = scope1;
		ef0._scope27 = scope1;
		ef0._scope28 = scope1;
		ef0._scope29 = scope1;
		ef0._scope30 = scope1;
		ef0._scope31 = scope1;
		ef0._scope32 = scope1;
		ef0._scope33 = scope1;
		ef0._scope34 = scope1;
		ef0._scope35 = scope1;
		ef0._scope36 = scope1;
		ef0._scope37 = scope1;
		ef0._scope38 = scope1;
		ef0._scope39 = scope1;
		ef0._scope40 = scope1;
		ef0._scope41 = scope1;
		ef0._scope42 = scope1;
		ef0._scope43 = scope1;
		ef0._scope44 = scope1;
		ef0._scope45 = scope1;
		ef0._scope46 = scope1;
		ef0._scope47 = scope1;
		ef0._scope48 = scope1;
		ef0._scope49 = scope1;
		ef0._scope50 = scope1;
		ef0._scope51 = scope1;
		ef0._scope52 = scope1;
		ef0._scope53 = scope1;
		ef0._scope54 = scope1;
		ef0._scope55 = scope1;
		ef0._scope56 = scope1;
		ef0._scope57 = scope1;
		ef0._scope58 = scope1;
		ef0._scope59 = scope1;
		ef0._scope60 = scope1;
		ef0._scope61 = scope1;
		ef0._scope62 = scope1;
		ef0._scope63 = scope1;
		ef0._scope64 = scope1;
		ef0._scope65 = scope1;
		ef0._scope66 = scope1;
		ef0._scope67 = scope1;
		ef0._scope68 = scope1;
		ef0._scope69 = scope1;
		ef0._scope70 = scope1;
		ef0._scope71 = scope1;
		ef0._scope72 = scope1;
		ef0._scope73 = scope1;
		ef0._scope74 = scope1;
		ef0._scope75 = scope1;
		ef0._scope76 = scope1;
		ef0._scope77 = scope1;
		ef0._scope78 = scope1;
		ef0._scope79 = scope1;
		ef0._scope80 = scope1;
		ef0._scope81 = scope1;
		ef0._scope82 = scope1;
		ef0._scope83 = scope1;
		ef0._scope84 = scope1;
		ef0._scope85 = scope1;
		ef0._scope86 = scope1;
		ef0._scope87 = scope1;
		ef0._scope88 = scope1;
		ef0._scope89 = scope1;
		ef0._scope90 = scope1;
		ef0._scope91 = scope1;
		ef0._scope92 = scope1;
		ef0._scope93 = scope1;
		ef0._scope94 = scope1;
		ef0._scope95 = scope1;
		ef0._scope96 = scope1;
		ef0._scope97 = scope1;
		ef0._scope98 = scope1;
		ef0._scope99 = scope1;
		ef0._scope100 = scope1;
		ef0._scope101 = scope1;
		ef0._scope102 = scope1;
		ef0._scope103 = scope1;
		ef0._scope104 = scope1;
		ef0._scope105 = scope1;
		ef0._scope106 = scope1;
		ef0._scope107 = scope1;
		ef0._scope108 = scope1;
		ef0._scope109 = scope1;
		ef0._scope110 = scope1;
		ef0._scope111 = scope1;
		ef0._scope112 = scope1;
		ef0._scope113 = scope1;
		ef0._scope114 = scope1;
		ef0._scope115 = scope1;
		ef0._scope116 = scope1;
		ef0._scope117 = scope1;
		ef0._scope118 = scope1;
		ef0._scope119 = scope1;
		ef0._scope120 = scope1;
		ef0._scope121 = scope1;
		ef0._scope122 = scope1;
		ef0._scope123 = scope1;
		ef0._scope124 = scope1;
		ef0._scope125 = scope1;
		ef0._scope126 = scope1;
		ef0._scope127 = scope1;
		ef0._scope128 = scope1;
		ef0._scope129 = scope1;
		ef0._scope130 = scope1;
		ef0._scope131 = scope1;
		ef0._scope132 = scope1;
		ef0._scope133 = scope1;
		ef0._scope134 = scope1;
		ef0._scope135 = scope1;
		ef0._scope136 = scope1;
		ef0._scope137 = scope1;
		ef0._scope138 = scope1;
		ef0._scope139 = scope1;
		ef0._scope140 = scope1;
		ef0._scope141 = scope1;
		ef0._scope142 = scope1;
		ef0._scope143 = scope1;
		ef0._scope144 = scope1;
		ef0._scope145 = scope1;
		ef0._scope146 = scope1;
		ef0._scope147 = scope1;
		ef0._scope148 = scope1;
		ef0._scope149 = scope1;
		ef0._scope150 = scope1;
		ef0._scope151 = scope1;
		ef0._scope152 = scope1;
		ef0._scope153 = scope1;
		ef0._scope154 = scope1;
		ef0._scope155 = scope1;
		ef0._scope156 = scope1;
		ef0._scope157 = scope1;
		ef0._scope158 = scope1;
		ef0._scope159 = scope1;
		ef0._scope160 = scope1;
		ef0._scope161 = scope1;
		ef0._scope162 = scope1;
		ef0._scope163 = scope1;
		ef0._scope164 = scope1;
		ef0._scope165 = scope1;
		ef0._scope166 = scope1;
		ef0._scope167 = scope1;
		ef0._scope168 = scope1;
		ef0._scope169 = scope1;
		ef0._scope170 = scope1;
		ef0._scope171 = scope1;
		ef0._scope172 = scope1;
		ef0._scope173 = scope1;
		ef0._scope174 = scope1;
		ef0._scope175 = scope1;
		ef0._scope176 = scope1;
		ef0._scope177 = scope1;
		ef0._scope178 = scope1;
		ef0._scope179 = scope1;
		ef0.parentValues = new object[] { dataTemplate, collectionView, stackFoot, borderFoot, stackHolderMain, this };
		ef0.root = this;
		dataTemplate.LoadTemplate = ef0.LoadDataTemplate;
		collectionView.ItemTemplate = dataTemplate;
		stackFoot.Children.Add(collectionView);

		borderFoot.Content = stackFoot;
		stackHolderMain.Children.Add(borderFoot);

		// Day details button
		var stackHolderItem = new StackLayout {
			Padding = new Thickness(10),
			HorizontalOptions = LayoutOptions.Center,
			Orientation = StackOrientation.Horizontal
		};
		var justificationsButton = new Button();
		justificationsButton.SetBinding(Button.CommandProperty, new Binding("OpenDayDetailsCommand"));
		justificationsButton.Style = (Style)resources["ButtonPrimary"];
		justificationsButton.Text = global::MiriRo.Resources.LanguageResource.LanguageResource.DayDetails;
		stackHolderItem.Children.Add(justificationsButton);
		stackHolderMain.Children.Add(stackHolderItem);

		Content = stackHolderMain;
	}
}
