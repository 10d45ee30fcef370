using Sentry;
using MiriRo.Resources.LanguageResource;
using MiriRo.ViewModels;

namespace MiriRo.Views;

public partial class TimeCardPage : ContentPage
{
    public TimeCardPage(TimeCardViewModel viewModel) : base()
    {
        // Any failure here is reported to Sentry and swallowed, so the page is still created.
        try
        {
            InitializeComponent();
            // Set after InitializeComponent so the XAML bindings resolve against this view model.
            BindingContext = viewModel;
            Title = AppLanguage.TimeCardTitle;
        }
        catch (Exception ex)
        {
            SentrySdk.CaptureException(ex);
        }
    }
}
