/*
 * Holds map state for data binding: a bindable MapSpan that the UI can bind to one way, and a
 * plain list of circles that raises no change notifications.
 */
using Microsoft.Maui.Maps;

namespace MiriRo.Controls;
public class CustomMap : BindableObject
{
	public List<CustomCircle> Circles { get; set; } = new List<CustomCircle>();

	public CustomMap()
	{
		Circles = new List<CustomCircle>();
	}

	#region MapSpanProperty
	/// <summary>
	/// Registered under the name MapSpan with a null default, so MapSpan reads null until something
	/// sets or binds it.
	/// </summary>
	public static readonly BindableProperty MapSpanProperty =
			BindableProperty.Create(
			propertyName: "MapSpan",
			returnType: typeof(MapSpan),
			declaringType: typeof(CustomMap),
			defaultValue: null,
			defaultBindingMode: BindingMode.OneWay);

	public MapSpan MapSpan
	{
		get => (MapSpan)GetValue(MapSpanProperty);
		set => SetValue(MapSpanProperty, value);
	}
	#endregion MapSpanProperty
}

public class CustomCircle
{
	public double Radius { get; set; }
}
