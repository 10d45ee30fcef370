using Microsoft.Maui.Controls.Xaml;
using MiriRo.ViewModels;

namespace MiriRo.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class RequestAttendancePage : ContentPage
{
}
