/*
 * Shows a list of time cards: the constructor sets the item template, binds the injected view
 * model and sets a localized title, and each appearance queues a data reload.
 */
using MiriRo.Resources.LanguageResource;
using MiriRo.ViewModels;

namespace MiriRo.Views
{
    public partial class TimeCardListPage : ContentPage
    {
        public TimeCardListPage(TimeCardListViewModel vm)
        {
            InitializeComponent();
            timeCards.ItemTemplate = CreateTimeCardItemTemplate();
            BindingContext = vm;
            Title = LanguageResource.TimeCard;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (BindingContext is TimeCardListViewModel vm)
            {
                // Posting the load to the dispatcher makes it run after OnAppearing returns rather
                // than inline.
                Dispatcher.Dispatch(() =>
                {
                    vm.LoadData();
                });
            }
        }
    }
}
