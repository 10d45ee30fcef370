/*
 * Builds a page that binds to the supplied view model and takes its title from a localized
 * resource string.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

using Syncfusion.Maui.Popup;
using MiriRo.ViewModels;


namespace MiriRo.Views;

public partial class ComptimeEventsPage : ContentPage
{
    public ComptimeEventsPage(ComptimeEventsViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
        Title = MiriRo.Resources.LanguageResource.LanguageResource.CompTime;
    }

}
