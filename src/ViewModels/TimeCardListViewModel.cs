/*
 * Loads the employee's time cards for the year, then fetches wage items once for the span from the
 * earliest FromDate to the latest ToDate and totals them per card by ItemCode. It then loads comp
 * time and picks the EmptyView text from the outcome: a demo notice, no connection, no cards or a
 * failure. IsRefreshing keeps loads from overlapping. The open commands pass the chosen card or
 * the comp time to their pages as navigation parameters.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MiriRo.Controllers;
using MiriRo.Helpers;
using MiriRo.Models;
using MiriRo.Resources.LanguageResource;

namespace MiriRo.ViewModels;

public partial class TimeCardListViewModel : BaseViewModel
{
    [ObservableProperty]
    bool _isRefreshing;

    [ObservableProperty]
    List<TimeCardModel> _timeCards = [];

    [ObservableProperty]
    TimeCardModel? _selectedTimeCard;

    /// <summary>
    /// Starts with HasCompTime false, so OpenComptimeEvents does nothing until a load returns comp
    /// time.
    /// </summary>
    [ObservableProperty]
    CompTimeModel _compTime = new() { HasCompTime = false };

    [ObservableProperty]
    string _emptyView = "";

    [RelayCommand]
    public async Task LoadData()
    {
         await GetTimeCardsAsync();
    }

    [RelayCommand]
    public async Task Refresh()
    {
        // Passes true, which GetTimeCardsAsync forwards to each controller call for time cards,
        // wage items and comp time.
        await GetTimeCardsAsync(true);
    }

    public async Task GetTimeCardsAsync(bool isRefresh = false)
    {

        // Demo mode is checked before the IsRefreshing guard and clears the flag. It returns early
        // with a fixed message and makes no controller call.
        if (ActivationHelper.IsDemo())
        {
            EmptyView = "Ambiente de demonstração não possui folhas processadas";

            IsRefreshing = false;
            return;
        }

        if (IsRefreshing)
        {
            return;
        }

        try
        {
            MainThread.BeginInvokeOnMainThread(() => EmptyView = LanguageResource.Loading);
            IsRefreshing = true;

            List<TimeCardModel> timecards = await TimecardController.GetYearTimeCard(isRefresh);
            // Min and Max throw on an empty sequence, so the range is only built when at least one
            // card came back.
            if (timecards.Count > 0)
            {
                // Filtra o período no range baseado no intervalo dos timecards
                DateTime searchFromDate = timecards.Min(tc => tc.FromDate);
                DateTime searchToDate = timecards.Max(tc => tc.ToDate);

                var allWageItems = await TimecardController.GetWageItems(
                    Settings.EmployeeID,
                    searchFromDate,
                    searchToDate,
                    isRefresh);

                // Filtrar e atribuir os items por cada timecard
                foreach (var timeCard in timecards)
                {
                    // Bounds are inclusive. Take a card running from the 1st to the 31st with two
                    // items of one ItemCode, valued 10 and 5. It gets a single item worth 15,
                    // taking ItemName and IsValue from the first of the two, and the items are
                    // then sorted by name.
                    var filteredAndGroupedItems = allWageItems
                        .Where(w => w.BaseDate >= timeCard.FromDate && w.BaseDate <= timeCard.ToDate)
                        .GroupBy(w => w.ItemCode)
                        .Select(g => new TimeCardWageItemModel
                        {
                            ItemCode = g.Key,
                            ItemName = g.First().ItemName,
                            ItemValue = g.Sum(i => i.ItemValue),
                            IsValue = g.First().IsValue
                        })
                        .OrderBy(i => i.ItemName)
                        .ToList();

                    timeCard.WageItems = filteredAndGroupedItems;
                }
            }

            TimeCards = timecards;

            bool noInternet = false;
            // Connectivity is checked only when no cards arrived, to choose between the
            // no-internet and not-found messages.
            if (timecards.Count == 0 && !await NetworkHelper.IsConnectedAsync())
            {
                noInternet = true;
            }

            CompTime = await CompTimeController.GetCompTime(Settings.EmployeeID, isRefresh);

            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (noInternet)
                {
                    EmptyView = LanguageResource.MakeSureInternet;
                }
                else if (TimeCards.Count == 0)
                {
                    EmptyView = LanguageResource.TimeCardsNotFound;
                }
            });
        }
        catch (Exception ex)
        {
            // A failure in any fetch, comp time included, shows the failure text. TimeCards may
            // already hold the new list if only the comp time call failed.
            MonitorHelper.TrackError(ex);
            MainThread.BeginInvokeOnMainThread(() => EmptyView = LanguageResource.Failure);
        }
        finally
        {
            IsRefreshing = false;
        }
    }

    [RelayCommand]
    private async Task OpenTimeCard()
    {
        if (SelectedTimeCard != null)
        {
            Dictionary<string, object> parameters = new()
            {
                ["TimeCard"] = SelectedTimeCard
            };

            await Shell.Current.GoToAsync(nameof(TimeCardPage), parameters);

            SelectedTimeCard = null;
        }
    }

    [RelayCommand]
    private async Task OpenComptimeEvents()
    {
        if(CompTime.HasCompTime == false)
        {
            return;
        }
        
        Dictionary<string, object> parameters = new()
        {
            ["CompTime"] = CompTime
        };

        await Shell.Current.GoToAsync(nameof(ComptimeEventsPage), parameters);

        SelectedTimeCard = null;
    }

}
