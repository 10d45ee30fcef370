#nullable disable
using System.Windows.Input;

namespace MiriRo.UI.CustomComponents;

public partial class KeyboardComponent : Grid
{
    /// <summary>
    /// TwoWay mode lets a binding on OpenCommand flow either way; the digit buttons bind to it by
    /// reference to this control.
    /// </summary>
    public static readonly BindableProperty OpenCommandProperty = BindableProperty.Create(
        nameof(OpenCommand), typeof(ICommand), typeof(KeyboardComponent), null, BindingMode.TwoWay);

    public KeyboardComponent()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Receives the pressed digit as a string parameter "0" to "9"; when null, the digit buttons do
    /// nothing.
    /// </summary>
    public ICommand OpenCommand
    {
        get => (ICommand)GetValue(OpenCommandProperty);
        set => SetValue(OpenCommandProperty, value);
    }
}
