namespace MiriRo.Helpers;

internal static class ActivationHelper
{
	public static bool IsActivated()
	{
		try
		{
			// Any database error counts as not activated, with the company and employee IDs added
			// to the error report.
			return App.Database.GetActivation() is not null;
		}
		catch (Exception ex)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>(StringComparer.Ordinal) {
		 { "CompanyID", Settings.CompanyID.ToString() }, { "EmployeeID", Settings.EmployeeID.ToString() }
		};
			MonitorHelper.TrackError(ex, dictionary, Sentry.SentryLevel.Error);

			return false;
		}
	}

	/// <summary>
	/// A missing or blank token counts as demo as well as the literal "demo" token.
	/// </summary>
	public static bool IsDemo()
	{
		try
		{
			if (Settings.IsDemo)
				return true;

			if (App.ActivationDetails.Token == "demo"
				|| String.IsNullOrWhiteSpace(App.ActivationDetails.Token))
				return true;

			return false;
		}
		catch (Exception ex)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>(StringComparer.Ordinal) {
		 { "CompanyID", Settings.CompanyID.ToString() }, { "EmployeeID", Settings.EmployeeID.ToString() }
		};
			MonitorHelper.TrackError(ex, dictionary, Sentry.SentryLevel.Error);

			// On error the device is treated as not in demo mode.
			return false;
		}
	}

	/// <summary>
	/// AppShell builds its menu once, from the activation it finds: after an activation the
	/// window gets a new AppShell, which then goes to the route.
	/// </summary>
	public static async Task RestartShellAsync(string route)
	{
		var window = Application.Current?.Windows.FirstOrDefault();
		if (window != null)
		{
			window.Page = new AppShell();
		}

		await Shell.Current.GoToAsync(route);
	}
}
