// Stand-in for Syncfusion.Maui.Inputs (not served here): a combo box holding its items and the
// chosen one (two-way).
using System.Collections;

namespace Syncfusion.Maui.Inputs;

public class SfComboBox : View
{
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfComboBox));
    public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfComboBox), defaultBindingMode: BindingMode.TwoWay);

    public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
    public string DisplayMemberPath { get; set; }
    public string TextMemberPath { get; set; }
}
