/*
 * Page that receives its view model through the constructor, binds to it, and shows a localized
 * title.
 */
using MiriRo.Resources.LanguageResource;
using MiriRo.ViewModels;

namespace MiriRo.Views;

public partial class AttendanceEventPage : ContentPage
{
    public AttendanceEventPage(AttendanceEventViewModel vm)
    {
        InitializeComponent();

        // XAML bindings resolve against this view model.
        BindingContext = vm;
        Title = LanguageResource.YourAttendances;
    }
}
