/*
 * Builds the row template for wage items: each row is a two-column grid whose left label shows
 * "(code) name" from ItemCode and ItemName, and whose right label shows text that an
 * application-resource converter makes from ItemValue and IsValue.
 */
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Platform;
using Syncfusion.Maui.Popup;
using MiriRo.Models;
using MiriRo.ViewModels;

namespace MiriRo.Views;
public partial class TimeCardPage : ContentPage
{
	ResourceDictionary tempResource;

	internal static DataTemplate CreateWageItemTemplate()
	{
		// The lambda runs once per created row, so each row gets its own grid and spans, and a
		// missing converter surfaces when a row is built.
		return new DataTemplate(() =>
		{
			// The Star column takes the remaining width, so the Auto value column is only as wide
			// as its text.
			var grid = new Grid
			{
				Padding = new Thickness(0, 2),
				ColumnDefinitions =
				{
					new ColumnDefinition(GridLength.Star),
					new ColumnDefinition(GridLength.Auto)
				}
			};

			var formatted = new FormattedString();
			formatted.Spans.Add(new Span { Text = "(" });
			var codeSpan = new Span();
			codeSpan.SetBinding(Span.TextProperty, "ItemCode");
			formatted.Spans.Add(codeSpan);
			formatted.Spans.Add(new Span { Text = ") " });
			var nameSpan = new Span();
			nameSpan.SetBinding(Span.TextProperty, "ItemName");
			formatted.Spans.Add(nameSpan);

			var nameLabel = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				VerticalOptions = LayoutOptions.Center,
				FormattedText = formatted
			};
			Grid.SetColumn(nameLabel, 0);
			grid.Children.Add(nameLabel);

			var valueLabel = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetColumn(valueLabel, 1);
			// The converter receives ItemValue first and IsValue second.
			var valueBinding = new MultiBinding
			{
				Converter = FindMultiValueConverter("NumberToHourWageItem")
			};
			valueBinding.Bindings.Add(new Binding("ItemValue"));
			valueBinding.Bindings.Add(new Binding("IsValue"));
			valueLabel.SetBinding(Label.TextProperty, valueBinding);
			grid.Children.Add(valueLabel);

			return grid;
		});
	}

	private static IMultiValueConverter FindMultiValueConverter(string key)
	{
		// Static, so TimeCardListPage shares the template: only application resources are
		// checked. If Application.Current is null, the lookup throws.
		if (Application.Current?.Resources.TryGetValue(key, out var value) ?? false)
			return (IMultiValueConverter)value;
		throw new KeyNotFoundException($"StaticResource not found for key {key}");
	}
}
