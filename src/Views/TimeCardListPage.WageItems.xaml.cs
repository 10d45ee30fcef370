/*
 * Constructs a MAUI content page whose XAML is compiled at build time and loaded when constructed.
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using MiriRo.Models;
using MiriRo.ViewModels;
namespace MiriRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeCardListPage : ContentPage
    {
        public TimeCardListPage()
        {
            // Loads the page's controls from its XAML; markup-bound members stay unset until this
            // returns.
            InitializeComponent();
        }

    }
}
