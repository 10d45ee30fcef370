/*
 * Test page whose button handlers each run one app service and report the result in a Shell alert.
 * The handlers with a body share one pattern: on any exception they show its message, then, once
 * that alert closes, pass the exception to MonitorHelper.TrackError. The Teste6 handler chains
 * activation, employee loading and removal of the activation.
 */
using Sentry;
using MiriRo.Controllers;
using MiriRo.Helpers;

namespace MiriRo.Views;

public partial class TestPage : ContentPage
{
	public TestPage()
	{
		InitializeComponent();
	}

	private async void Teste1_Clicked(object sender, EventArgs e)
	{
		
	}

	private async void Teste2_Clicked(object sender, EventArgs e)
	{
        try
        {
            // The bool is interpolated straight into the alert, so it reads as True or False.
            bool conectado = await NetworkHelper.IsConnectedAsync();

            await Shell.Current.DisplayAlert("Teste 2", $"Internet: {conectado}", "OK");
        }
        catch (Exception ex)
        {
            await Shell.Current.DisplayAlert("Erro", $"Ocorreu um erro\n {ex.Message}", "OK");
            MonitorHelper.TrackError(ex);
        }
    }

	private async void Teste3_Clicked(object sender, EventArgs e)
	{
		
	}

	private async void Teste4_Clicked(object sender, EventArgs e)
	{
		
	}

	private async void Teste5_Clicked(object sender, EventArgs e)
	{
        try
        {
            await Shell.Current.DisplayAlert("Teste 5", "Navegação", "OK");
        }
        catch (Exception ex)
        {
            await Shell.Current.DisplayAlert("Erro", $"Ocorreu um erro\n {ex.Message}", "OK");
            MonitorHelper.TrackError(ex);
        }
    }

	private async void Teste6_Clicked(object sender, EventArgs e)
	{
        try
        {
            var activation = await ActivationController.Activate("CODE_PLACEHOLDER_1", "CODE_PLACEHOLDER_2");

            // Returning here skips the employee fetch and the RemoveActivation call, leaving that
            // state untouched.
            if (activation.HasError)
            {
                await Shell.Current.DisplayAlert("Erro de ativação", "Erro:\n " + activation.Error, "OK");
                return;
            }

            await EmployeeController.GetEmployees(true);

            await Shell.Current.DisplayAlert("Teste 6", $"Ativação: {activation.EquipmentName}", "OK");

            // Runs only after the success alert is dismissed; an exception in any earlier step
            // skips it.
            App.Database.RemoveActivation();
        }
        catch (Exception ex)
        {
            await Shell.Current.DisplayAlert("Erro", $"Ocorreu um erro\n {ex.Message}", "OK");
            MonitorHelper.TrackError(ex);
        }
    }
}
