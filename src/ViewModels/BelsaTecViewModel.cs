/*
 * Drives a face-recognition time clock screen. A one-second timer keeps CurrentTime up to date,
 * and LoadData starts a background GPS fix and virtual-fence lookup. TakeSelfieAsync matches the
 * photo at PhotoUrl to an employee and then shows a confirmation. Confirmation either registers
 * the attendance through YesAsync or discards the photo through No. Both paths end in ResetScreen,
 * which restores the idle flags on the main thread. The geolocation and _employee fields carry
 * state between these steps, so a match must succeed before a positive confirmation can register
 * anything.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MiriRo.Controllers;
using MiriRo.Enum;
using MiriRo.Helpers;
using MiriRo.Models;
using MiriRo.Resources.LanguageResource;

namespace MiriRo.ViewModels;

public partial class BelsaTecViewModel : BaseViewModel
{
	/// <summary>
	/// Starts flagged as having a problem, so a selfie taken before the first GPS fix is refused.
	/// GetGPSAsync replaces it.
	/// </summary>
	private GeolocationModel geolocation;
	/// <summary>
	/// Holds the clock timer, which fires every 1000 ms on a thread-pool thread.
	/// </summary>
	private System.Threading.Timer _timer;

	[ObservableProperty]
	private ImageSource _imageSource;

	[ObservableProperty]
	private string _locale = "";
	[ObservableProperty]
	private string _localeIcon = (string)Application.Current.Resources["IconLocationSlash"];
	[ObservableProperty]
	private Color _localeIconColor = (Color)Application.Current.Resources["RedDark"];

	[ObservableProperty]
	private DateTime _currentTime;

	[ObservableProperty]
	private string _currentTimeString;

	[ObservableProperty]
	private bool _processingPhoto;

	[ObservableProperty]
	private bool _allowRegister = true;

	[ObservableProperty]
	private string _weekDay;

	[ObservableProperty]
	private bool _isValidating;

	[ObservableProperty]
	private bool _isValidated;
	[ObservableProperty]
	private string _photoUrl;
	private EmployeeModel _employee;

	public BelsaTecViewModel()
	{
		// A due time of 0 makes the first tick run at once, so CurrentTime is set immediately
		// rather than one second later.
		_timer = new Timer(UpdateClock, null, 0, 1000);
		geolocation = new GeolocationModel() { HasProblem = true, Problem = GPSError.None };
	}

	public void LoadData()
	{
		MainThread.BeginInvokeOnMainThread(() =>
		{
			WeekDay = CurrentTime.ToString("dddd", App.ActualCulture);
			WeekDay = CurrentTime.ToString("dddd", App.ActualCulture);
		});

		Settings.LoadEmployeeSettings();

		// The GPS fix and locale lookup run in the background, so LoadData returns without waiting
		// for them.
		Task.Run(async () =>
		{
			await GetGPSAsync();
		});

		AttendanceController.UploadAttendancesAsync();
	}

	private void UpdateClock(object state)
	{
		// Runs on the timer thread, not the main thread.
		CurrentTime = TimeCheckHelper.DateTimeNow();
	}


	private async Task GetGPSAsync()
	{
		try
		{
			MainThread.BeginInvokeOnMainThread(() =>
			{
				// This is dispatched to the main thread because GetGPSAsync can run inside
				// Task.Run.
				Locale = LanguageResource.LookingLocation;
			});

			// If this throws, geolocation keeps its previous value, such as the initial HasProblem
			// = true, and the error is only tracked.
			geolocation = await GeolocationHelper.GetGeolocationAsync();
			await GetLocaleAsync();
		}
		catch (Exception ex)
		{
			MonitorHelper.TrackError(ex);
		}
	}

	private async Task GetLocaleAsync()
	{
		LocaleModel locale = await LocaleHelper.GetLocaleAsync(geolocation);

		// A non-null locale means the position lies in a known fence, which gives a green icon and
		// the fence name.
		if (locale is not null)
		{
			if (Application.Current is not null)
			{
				LocaleIcon = (string)Application.Current.Resources["IconLocation"];
				LocaleIconColor = (Color)Application.Current.Resources["Green"];
			}
			Locale = locale.Locale;
		}
		else
		{
			if (Application.Current is not null)
			{
				// When no fence is found, the screen shows red with a mandatory-fence message if
				// the activation blocks punches outside fences. Otherwise it shows orange with a
				// not-found notice.
				if (App.ActivationDetails.BlockNotInVirtualFence)
				{
					Locale = LanguageResource.VirtualFenceMandatory;
					LocaleIcon = (string)Application.Current.Resources["IconLocationSlash"];
					LocaleIconColor = (Color)Application.Current.Resources["RedDark"];
				}
				else
				{
					Locale = LanguageResource.VirtualFenceNotFound;
					LocaleIcon = (string)Application.Current.Resources["IconLocation"];
					LocaleIconColor = (Color)Application.Current.Resources["Orange"];
				}
			}
		}
	}

	[RelayCommand]
	public async Task RefreshLocaleAsync()
	{
		// Refreshes the locales first, then reruns the GPS fix and fence matching.
		await LocaleController.GetLocales(false, true);
		await GetGPSAsync();
	}

	public async Task TakeSelfieAsync()
	{
		IsValidating = true;
		IsValidated = false;

		if (IsBusy)
			return;

		try
		{
			AllowRegister = false;
			IsBusy = true;

			// A GPS problem shows the error, retries the fix and ends the attempt. The finally
			// block still restores the flags.
			if (geolocation.HasProblem)
			{
				PopupHelper.Show(GeolocationHelper.GPSError(geolocation.Problem), "");
				await GetGPSAsync();
				return;
			}

			_employee = await GetEmployeeFromFacialAsync();
			// A null result means GetEmployeeFromFacialAsync has already shown a popup and reset
			// the screen.
			if (_employee is null)
				return;

			string avatarURL = EmployeeHelper.AvatarURL(_employee);
			string fullName = _employee.FullName;

			IsValidated = true;

			// _employee stays set here, because YesAsync needs it after a positive confirmation.
			PopupHelper.ShowPopupConfirmation(avatarURL, fullName);
		}
		catch (Exception ex)
		{
			MonitorHelper.TrackError(ex);
		}
		finally
		{
			IsValidating = false;
			IsBusy = false;
			AllowRegister = true;
		}
	}

	private async Task<EmployeeModel> GetEmployeeFromFacialAsync()
	{
		try
		{
			var faceAuth = await AttendanceController.GetFaceAuthenticationAsync(Settings.CompanyID, PhotoUrl);

			// An EmployeeID of 0 means no match. The popup depends on connectivity, so an offline
			// device asks for internet rather than reporting an unknown face.
			if (faceAuth.EmployeeID == 0)
			{
				var connected = await NetworkHelper.IsConnectedAsync();
				if (connected)
				{
					PopupHelper.Show(LanguageResource.Ops, LanguageResource.PhotoNotFound);
				}
				else
				{
					PopupHelper.Show(LanguageResource.MakeSureInternet, "");
				}

				ResetScreen();
				return null;
			}

			var employee = App.Database.GetEmployee(faceAuth.EmployeeID);
			// If the matched ID is not in the local database, employees are fetched once and
			// looked up again. If it is still missing, the photo is deleted and the face is
			// reported as not allowed.
			if (employee is null)
			{
				await EmployeeController.GetEmployees(true);
				employee = App.Database.GetEmployee(faceAuth.EmployeeID);
				if (employee is null)
				{
					FilesHelper.DeleteFile(PhotoUrl);
					PopupHelper.Show(LanguageResource.Ops, LanguageResource.FacialNotAllowed);
					ResetScreen();
					return null;
				}
			}

			return employee;
		}
		catch (Exception ex)
		{
			MonitorHelper.TrackError(ex);
			// Any exception deletes the photo and is reported to the user as "photo not found".
			FilesHelper.DeleteFile(PhotoUrl);
			PopupHelper.Show(LanguageResource.Ops, LanguageResource.PhotoNotFound);

			ResetScreen();
			return null;
		}
	}

	private void ResetScreen()
	{
		// Runs on the main thread, because callers may be on background continuations.
		MainThread.BeginInvokeOnMainThread(() =>
		{
			ImageSource = null;
			IsBusy = false;
			IsValidated = false;
			IsValidating = false;
			AllowRegister = true;
		});
	}

	public async Task Confirmation(bool result)
	{
		if (result)
			await YesAsync();
		else
			No();
	}

	private void No()
	{
		FilesHelper.DeleteFile(PhotoUrl);
		Settings.LoadEmployeeSettings();
		ResetScreen();
	}

	private async Task YesAsync()
	{
		try
		{
			// If no employee was matched, an error popup is shown and nothing is registered. The
			// finally block still resets the screen.
			if (_employee is null)
			{
				PopupHelper.Show("Erro inesperado", $"Por algum motivo seu ponto não foi registrado.\nPor favor tente novamente.\nEMPLOYEE");
				return;
			}


			var attendance = await AttendanceHelper.FacialRegisterAttendance(_employee.EmployeeID, geolocation, null);
			if (attendance is not null)
			{
				// Formatted with the current culture's short time pattern.
				string time = attendance.EventDateTime.Value.ToString("t");
				string date = FunctionsHelper.ConvertShortDateToString(attendance.EventDateTime);
				PopupHelper.ShowAttendanceSuccess(EmployeeHelper.AvatarURL(_employee), _employee.FullName, date, time);

				// The upload is started without being awaited, so the success popup is not
				// delayed. Its exceptions never reach this catch.
				_ = AttendanceController.UploadAttendancesAsync();
			}
			else
			{
				PopupHelper.Show("Erro inesperado", $"Por algum motivo seu ponto não foi registrado.\nPor favor tente novamente.\nATTENDANCE");
			}

			Settings.LoadEmployeeSettings();
		}
		catch (Exception ex)
		{
			MonitorHelper.TrackError(ex);
		}
		finally
		{
			ResetScreen();
		}
	}

	#region CONFIG
	[RelayCommand]
	private async Task OpenConfig()
	{
		// Navigates only when the activation allows configuration; otherwise the command does
		// nothing.
		if (App.ActivationDetails.ShowConfig)
		{
			await Shell.Current.GoToAsync(nameof(ConfigPage));
		}
	}
	#endregion CONFIG
}
