// Stand-in for Syncfusion.Maui.Picker (not served here): the dialog time picker, holding the
// bound time, open state and commands it is given.
using System.Windows.Input;

namespace Syncfusion.Maui.Picker;

public enum PickerTimeFormat { H_mm, HH_mm }
public enum PickerMode { Default, Dialog, RelativeDialog }

public class PickerSelectionView : Element
{
    public static readonly BindableProperty BackgroundProperty = BindableProperty.Create(nameof(Background), typeof(Brush), typeof(PickerSelectionView));
    public Brush Background { get => (Brush)GetValue(BackgroundProperty); set => SetValue(BackgroundProperty, value); }
}

public class TimePickerColumnHeaderView : Element
{
    public string HourHeaderText { get; set; }
    public string MinuteHeaderText { get; set; }
}

public class PickerFooterView : Element
{
    public double Height { get; set; }
    public string CancelButtonText { get; set; }
    public string OkButtonText { get; set; }
}

/// <summary>
/// Renders nothing and has no buttons, so setting IsOpen opens no dialog, and AcceptCommand,
/// DeclineCommand and SelectedTime change only when code sets them; Syncfusion's picker opens its
/// dialog when IsOpen turns true and runs these commands from its OK and Cancel buttons.
/// </summary>
public class SfTimePicker : View
{
    public static readonly BindableProperty AcceptCommandProperty = BindableProperty.Create(nameof(AcceptCommand), typeof(ICommand), typeof(SfTimePicker));
    public static readonly BindableProperty DeclineCommandProperty = BindableProperty.Create(nameof(DeclineCommand), typeof(ICommand), typeof(SfTimePicker));
    public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfTimePicker), defaultBindingMode: BindingMode.TwoWay);
    public static readonly BindableProperty SelectedTimeProperty = BindableProperty.Create(nameof(SelectedTime), typeof(TimeSpan?), typeof(SfTimePicker), defaultBindingMode: BindingMode.TwoWay);

    public ICommand AcceptCommand { get => (ICommand)GetValue(AcceptCommandProperty); set => SetValue(AcceptCommandProperty, value); }
    public ICommand DeclineCommand { get => (ICommand)GetValue(DeclineCommandProperty); set => SetValue(DeclineCommandProperty, value); }
    public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
    public TimeSpan? SelectedTime { get => (TimeSpan?)GetValue(SelectedTimeProperty); set => SetValue(SelectedTimeProperty, value); }
    public PickerTimeFormat Format { get; set; }
    public PickerMode Mode { get; set; }
    public TimePickerColumnHeaderView ColumnHeaderView { get; set; }
    public PickerSelectionView SelectionView { get; set; }
    public PickerFooterView FooterView { get; set; }
}
