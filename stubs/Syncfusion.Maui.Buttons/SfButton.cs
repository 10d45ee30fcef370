// Stand-in for Syncfusion.Maui.Buttons (not served here): a plain button.
namespace Syncfusion.Maui.Buttons;

public class SfButton : Button
{
}
