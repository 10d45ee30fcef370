#nullable disable
using System.Windows.Input;

namespace MiriRo.UI.CustomComponents;

public partial class KeyboardComponent : Grid
{
    /// <summary>
    /// TwoWay mode lets a binding on KeyCommand flow either way; the digit buttons bind to it by
    /// reference to this control.
    /// </summary>
    public static readonly BindableProperty KeyCommandProperty = BindableProperty.Create(
        nameof(KeyCommand), typeof(ICommand), typeof(KeyboardComponent), null, BindingMode.TwoWay);

    public KeyboardComponent()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Receives the pressed digit as a string parameter "0" to "9"; when null, the digit buttons do
    /// nothing.
    /// </summary>
    public ICommand KeyCommand
    {
        get => (ICommand)GetValue(KeyCommandProperty);
        set => SetValue(KeyCommandProperty, value);
    }
}
