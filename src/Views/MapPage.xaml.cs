/*
 * Builds the page's XAML components, then runs an empty map setup.
 */
namespace MiriRo.Views;

public partial class MapPage : ContentPage
{
    public MapPage()
    {
        InitializeComponent();
        InitializeMap();
    }

    private void InitializeMap()
    {
    }
}
