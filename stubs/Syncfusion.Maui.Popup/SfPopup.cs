// Stand-in for Syncfusion.Maui.Popup (not served here): the members the app's popups set. The
// popup's labels go to the Android stand-in's screen; the user's answer comes from its queue
// (accept when empty), and accepting runs AcceptCommand, declining DeclineCommand.
using Android.App;
using System.Windows.Input;

namespace Syncfusion.Maui.Popup;

public enum PopupAnimationMode { Zoom, Fade, SlideOnLeft, SlideOnRight, SlideOnTop, SlideOnBottom, None }
public enum PopupButtonAppearanceMode { OneButton, TwoButton }
public enum PopupAutoSizeMode { Width, Height, Both, None }

public class PopupStyle : Element
{
    public Brush AcceptButtonBackground { get; set; }
    public Color AcceptButtonTextColor { get; set; }
    public Brush DeclineButtonBackground { get; set; }
    public Color DeclineButtonTextColor { get; set; }
    public CornerRadius FooterButtonCornerRadius { get; set; }
}

public class SfPopup : View
{
    public static readonly BindableProperty AcceptButtonTextProperty = BindableProperty.Create(nameof(AcceptButtonText), typeof(string), typeof(SfPopup), "ACCEPT");
    public static readonly BindableProperty DeclineButtonTextProperty = BindableProperty.Create(nameof(DeclineButtonText), typeof(string), typeof(SfPopup), "DECLINE");
    public static readonly BindableProperty AcceptCommandProperty = BindableProperty.Create(nameof(AcceptCommand), typeof(ICommand), typeof(SfPopup));
    public static readonly BindableProperty DeclineCommandProperty = BindableProperty.Create(nameof(DeclineCommand), typeof(ICommand), typeof(SfPopup));

    public string AcceptButtonText { get => (string)GetValue(AcceptButtonTextProperty); set => SetValue(AcceptButtonTextProperty, value); }
    public string DeclineButtonText { get => (string)GetValue(DeclineButtonTextProperty); set => SetValue(DeclineButtonTextProperty, value); }
    public ICommand AcceptCommand { get => (ICommand)GetValue(AcceptCommandProperty); set => SetValue(AcceptCommandProperty, value); }
    public ICommand DeclineCommand { get => (ICommand)GetValue(DeclineCommandProperty); set => SetValue(DeclineCommandProperty, value); }
    public bool ShowCloseButton { get; set; }
    public bool ShowFooter { get; set; }
    public bool StaysOpen { get; set; }
    public PopupAnimationMode AnimationMode { get; set; }
    public PopupButtonAppearanceMode AppearanceMode { get; set; }
    public PopupAutoSizeMode AutoSizeMode { get; set; }
    public DataTemplate HeaderTemplate { get; set; }
    public DataTemplate ContentTemplate { get; set; }
    public PopupStyle PopupStyle { get; set; }

    /// <summary>Shows the popup and completes when the user closed it.</summary>
    public Task ShowAsync()
    {
        var content = ContentTemplate?.CreateContent() as View;
        if (content != null)
        {
            content.Parent = this;
            content.BindingContext = BindingContext;
        }
        var texts = Texts(content).Where(t => !string.IsNullOrEmpty(t));
        HostScreen.Print("popup", string.Join(" | ", texts));
        // With OneButton or no footer, no answer is read and neither command runs, while
        // Syncfusion's popup runs AcceptCommand from its single accept button.
        if (ShowFooter && AppearanceMode == PopupButtonAppearanceMode.TwoButton)
        {
            var accept = HostScreen.Answer();
            HostScreen.Print("popup answer", accept ? AcceptButtonText : DeclineButtonText);
            var command = accept ? AcceptCommand : DeclineCommand;
            if (command?.CanExecute(null) == true) command.Execute(null);
        }
        return Task.CompletedTask;
    }

    static IEnumerable<string> Texts(Element element) => element switch
    {
        null => [],
        Label label => [label.Text],
        Layout layout => layout.Children.OfType<Element>().SelectMany(Texts),
        ContentView view => Texts(view.Content),
        _ => [],
    };
}
