/*
 * Sets up the time card page from its view model, giving the list a day template that references
 * the page, and reports setup errors to Sentry rather than throwing.
 */
using Sentry;
using MiriRo.Resources.LanguageResource;
using MiriRo.ViewModels;

namespace MiriRo.Views;

public partial class TimeCardPage : ContentPage
{
    public TimeCardPage(TimeCardViewModel viewModel) : base()
    {
        try
        {
            InitializeComponent();
            // Must come after InitializeComponent, which creates timeCardItems.
            timeCardItems.ItemTemplate = new DataTemplate(new DayTemplate { root = this }.LoadDataTemplate);
            BindingContext = viewModel;
            Title = LanguageResource.TimeCard;
        }
        catch (Exception ex)
        {
            SentrySdk.CaptureException(ex);
        }
    }
}
