using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.ApplicationModel;
using MiriRo.Models;
using MiriRo.Helpers;
using MiriRo.Controllers;
using MiriRo.Services;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using MiriRo.Resources.LanguageResource;
using MiriRo.UI.UIModels;
using Sentry;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Helpers;
using MiriRo.Enum;
using MiriRo.Data;

namespace MiriRo.ViewModels;
public partial class HomeViewModel : BaseViewModel
{
    private GeolocationModel geolocation;
    private AddressModel address; 
    private LocaleModel locale;
    private readonly Timer _timer; 
    private string dateTimeError = "";
    private bool virtualFenceIsOK = false;
    private ActualAttendanceModel actualAttendance;
    private bool isDateTimeOK = false;


    [ObservableProperty]
    bool _showButtonLogOut; // Inicializa _showButtonLogOut como false


    [ObservableProperty]
    bool _showButtonMyAttendances;

    [ObservableProperty]
    bool _showButtonTimeCards;

    [ObservableProperty]
    bool _showButtonAddAllowance;

    [ObservableProperty]
    bool _showButtonActivities;

    [ObservableProperty]
    bool _showButtonRequestAttendance;

    [ObservableProperty]
    StackOrientation _attendanceOrientation = StackOrientation.Horizontal; // Define a orientação padrão

    [ObservableProperty]
    string _todayRule = ""; // Inicializa TodayRule como uma string vazia

    [ObservableProperty]
    bool _shimTodayRule = true; // Inicializa ShimTodayRule como true

    [ObservableProperty]
    string _locale = "..."; // Inicializa Locale como "..."

    [ObservableProperty]
    bool _showLocale = true;
    [ObservableProperty]
    string _gpsAttempt = ""; // Inicializa com uma string vazia

    [ObservableProperty]
    Microsoft.Maui.Graphics.Color _gpsIconColor = Application.Current?.Resources["RedDark"] as Microsoft.Maui.Graphics.Color
                                                ?? Colors.Transparent;


    [ObservableProperty]
    string _localeIcon = Application.Current?.Resources["IconLocationSlash"] as string
                        ?? string.Empty;

    [ObservableProperty]
    Microsoft.Maui.Graphics.Color _localeIconColor = Application.Current?.Resources["RedDark"] as Microsoft.Maui.Graphics.Color
                                                    ?? Colors.Transparent;


    [ObservableProperty]
    string _syncStatus = "...";


    [ObservableProperty]
    bool _isSyncing;


    [ObservableProperty]
    bool _syncPending;


    [ObservableProperty]
    bool _allowRegister;


    [ObservableProperty]
    LastOvertimeModel _lastOvertime = new();


    [ObservableProperty]
    string _addressText = "...";

    [ObservableProperty]
    bool _showRegistryAttendance;


    [ObservableProperty]
    ActivityModel _activity;


    [ObservableProperty]
    bool _hasActivityRunning; // Inicializa como false


    [ObservableProperty]
    bool _hasTimeCardPendingSign; // Inicializa como false


    [ObservableProperty]
    bool _hasOverTimePending; // Inicializa como false


    [ObservableProperty]
    string _overTimePendingText = "";

    [ObservableProperty]
    TimeCardModel _timeCardPendingSign; // Inicializa como null


    [ObservableProperty]
    string _timeCardPendingSignDate;// Inicializa como null


    [ObservableProperty]
    bool _isVisibleLogBook; // Inicializa como false

    [ObservableProperty]
    DateTime? _currentTime; // Inicializa como null


    [ObservableProperty]
    RuleDayModel _todayCard; // Inicializa como null

    [ObservableProperty]
    string _currentDay = ""; // Inicializa com uma string vazia


    [ObservableProperty]
    string _avatar = ""; // Inicializa com uma string vazia


    [ObservableProperty]
    string _weekHours = ""; // Inicializa com uma string vazia

    [ObservableProperty]
    bool _showNoAttendances;


    [ObservableProperty]
    bool _allowLogBook;


    [ObservableProperty]
    bool _isRefreshing;


    [ObservableProperty]
    EmployeeModel _employee; // Armazena as informações do funcionário
    public ObservableCollection<AttendancesUIModel> TimePairs { get; set; }

    // Controle do Status do GPS
    const int MaxRetries = 5;
    const int InitialDelay = 2000; // 2 segundos entre cada tentativa

    // Criação dos eventos
    public event EventHandler GPSAcquired;
    public event EventHandler AddressAcquired;
    public event EventHandler SignTimecardAcquired;
    public event EventHandler PendingOvertimeAcquired;
 
    #region ## INICIA O APP E CARREGA OS DADOS PARA O UI

    /// <summary>
    /// Home screen view model: drives the clock, today's punches and schedule, GPS and virtual
    /// fence state, sync status and the punch command. Long work runs on background tasks, and
    /// every bound property change is marshalled to the main thread.
    /// </summary>
    public HomeViewModel()
    {

        // Conrigura parada de Visualização de Regra para chamar SignPage
        Settings.ProcessingTask = false;
   
        // Inicialização das variáveis 
        TimePairs = new ObservableCollection<AttendancesUIModel>();

        // Inicia o relógio offline que incrementa a partir da sincronização da data e hora com o servidor
        _timer = new Timer(UpdateClock, null, TimeSpan.Zero, TimeSpan.FromSeconds(1));

        actualAttendance = new ActualAttendanceModel
        {
            BaseDate = DateTime.Now.Date,
            OpenAttendance = false
        };

        // Starts as HasProblem so RegisterAttendance refuses to punch until GetGPSAsync has stored
        // a real reading.
        geolocation = new GeolocationModel
        {
            HasProblem = true,
            Problem = GPSError.None
        };

        address = new AddressModel
        {
            HasAddress = false,
        };

        Employee = new EmployeeModel();


        AddressText = LanguageResource.LookingLocation;

        // Local do registro
        Locale = LanguageResource.LookingLocation;
        GpsIconColor = Application.Current?.Resources["RedDark"] as Microsoft.Maui.Graphics.Color
                    ?? Colors.DarkRed;


        // On phones the punch pairs are stacked vertically to fit the narrow screen; other idioms
        // keep the horizontal default.
        AttendanceOrientation = DeviceInfo.Current.Idiom == DeviceIdiom.Phone ? StackOrientation.Vertical : StackOrientation.Horizontal;

    } // CONSTRUTOR


    /// <summary>
    /// Must be called before LoadDataAsync, because the GPS, address, time card and overtime
    /// refreshes only reach the UI through these handlers. Calling it twice adds the handlers
    /// twice, so each event would run them twice.
    /// </summary>
    public void SubscribeToEvents()
    {
        try
        {
            // Registrar os métodos aos eventos
            GPSAcquired += UpdateUIGPS;
            AddressAcquired += UpdateUIAddress;
            SignTimecardAcquired += UpdateUISignTimeCard;
            PendingOvertimeAcquired += UpdateUIPendingOvertime;
        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
        }
        ;
    } // SubscribeToEvents

    /// <summary>
    /// Pairs with SubscribeToEvents; removing a handler that was never added does nothing.
    /// </summary>
    public void UnsubscribeFromEvents()
    { 
        try
        {
            // Desregistrar os métodos dos eventos
            GPSAcquired -= UpdateUIGPS;
            AddressAcquired -= UpdateUIAddress;
            SignTimecardAcquired -= UpdateUISignTimeCard;
            PendingOvertimeAcquired -= UpdateUIPendingOvertime;
        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
        }
    } // UnsubscribeFromEvents
    /// <summary>
    /// Raised from GetGPSAsync, possibly off the main thread, so all property changes are posted to
    /// the main thread. It also re-enables the punch button even when the GPS reading failed,
    /// because RegisterAttendance checks geolocation itself.
    /// </summary>
    private void UpdateUIGPS(object sender, EventArgs e)
    {
        // Carrega os dados do local
        try
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Libera o button de Registrar Ponto
                AllowRegister = true;


                // Preenche o endereço
                if (geolocation.HasProblem || (geolocation.Latitude == null && geolocation.Longitude == null))
                {

                    AddressText = LanguageResource.NoLocation;
                    GpsIconColor = Application.Current?.Resources["RedDark"] as Microsoft.Maui.Graphics.Color
                    ?? Colors.DarkRed; 
                    ShowLocale = false;
                }
                else
                {
                    AddressText = $"Lat: {geolocation.Latitude:N3} / Lon: {geolocation.Longitude:N3} ({geolocation.Accuracy}m)";
                    GpsIconColor = Application.Current?.Resources["Green"] as Microsoft.Maui.Graphics.Color
                    ?? Colors.Green;
                    ShowLocale = true;
                }

                // A found locale means the device is inside a known virtual fence. Without one, a
                // punch is allowed only when the activation does not set BlockNotInVirtualFence;
                // an orange icon marks that case.
                if (locale != null)
                {
                    // Preenche o Local
                    if (Application.Current != null)
                    {
                        LocaleIcon = Application.Current.Resources["IconLocation"] as string;
                        LocaleIconColor = Application.Current.Resources["Green"] as Microsoft.Maui.Graphics.Color;
                    }
                    Locale = locale.Locale;
                    virtualFenceIsOK = true;
                }
                else if (Application.Current != null)

                {  // Caso nao ache cerca virtual alguns ajustes sao necessarios

                    if (App.ActivationDetails.BlockNotInVirtualFence)
                    {

                        Locale = LanguageResource.VirtualFenceMandatory;
                        LocaleIcon = Application.Current.Resources["IconLocationSlash"] as string;
                        LocaleIconColor = Application.Current.Resources["RedDark"] as Microsoft.Maui.Graphics.Color;
                        virtualFenceIsOK = false;
                    }
                    else
                    {

                        Locale = LanguageResource.VirtualFenceNotFound;
                        LocaleIcon = Application.Current.Resources["IconLocation"] as string;
                        LocaleIconColor = Application.Current.Resources["Orange"] as Microsoft.Maui.Graphics.Color;
                        virtualFenceIsOK = true;
                    }
                }

            });

            // Inicia o aquisição do endereço 
            Task.Run(async () => await GetAddressAsync());
        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
        }

    } // UpdateUIGPS

    private void UpdateUIAddress(object sender, EventArgs e)
    {
        // Carrega os dados do endereço
        try
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {

                // Preenche o endereço
                if (address.HasAddress)
                {
                    AddressText = address.CompleteAddress;
                }

            });
        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
        }

    } // SUBSCRIBE ADDRESS
    private void UpdateUISignTimeCard(object sender, EventArgs e)
    {
        // Carrega os dados do cartão de ponto pendente de assinatura
        try
        {
            // The async lambda runs on the main thread without being awaited here, so an exception
            // thrown inside it is not caught by the surrounding try.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                
                TimeCardPendingSign = await TimecardController.GetPendingSign();
                if (TimeCardPendingSign != null)
                {
                    HasTimeCardPendingSign = true;
                    // The label shows month and year of the card's ToDate, for example a card
                    // ending 31 March 2025 shows "Mar/2025" in the current culture.
                    TimeCardPendingSignDate = $"{TimeCardPendingSign.ToDate:MMM}/{TimeCardPendingSign.ToDate:yyyy}";
                }
                else
                {
                    HasTimeCardPendingSign = false;
                }


            });
        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
        }

    } // UpdateUISignTimeCard
    private void UpdateUIPendingOvertime(object sender, EventArgs e)
    {
        // Carrega os dados da hora extra pendente
        try
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // A null BaseDate from GetLastOvertime means nothing is pending. The flag is
                // cleared first so that a stale banner does not stay up while the call is in
                // progress.
                HasOverTimePending = false;
                LastOvertime = await OvertimeController.GetLastOvertime(Settings.EmployeeID);
                if (LastOvertime.BaseDate != null)
                {
                    HasOverTimePending = true;
                    OverTimePendingText = $"{LastOvertime.BaseDate:M} {FunctionsHelper.NumberToHour(LastOvertime.OverTime, true)}";
                }
                else
                {
                    HasOverTimePending = false;
                }

            });
        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
        }

    } // UpdateUIPendingOvertime

    /// <summary>
    /// Order matters. Permission comes before GPS; the clock runs before the punch checks;
    /// LoadInfosAsync may navigate to PinPage when no employee is found, yet the rest still runs
    /// for EmployeeID. actualAttendance must be loaded before GetAttendances, GetRuledayAsync and
    /// GetWebAttendancesAsync, which read its BaseDate.
    /// </summary>
    public async Task LoadDataAsync()
    {
        try
        {

            // Verifica se tem permissão de GPS
            await CheckPermissions();

            // Aciona o relogio
            await StartClockAsync();

            // Carrega as infos do colaborador
            await LoadInfosAsync();

            // Mostra os botões que estao numa lista publica
            ShowButtons();

            // Pega o dia atual
            actualAttendance = await AttendanceHelper.GetActualAttendanceAsync(Settings.EmployeeID);

            // Pega o GPS para atualizar a cerca virtual
            _ = Task.Run(async () => await GetGPSAsync());

            // Atualiza a data do dia
            MainThread.BeginInvokeOnMainThread(() =>
            {
                CurrentDay = actualAttendance.BaseDate.ToString("D", App.ActualCulture);
            });

            // Pega as batidas
            GetAttendances();

            //Pega a ultima atividade
            LoadActivity();

            // Sincroniza as batidas locais
            _ = Task.Run(async () => await SyncAttendancesAsync());

            // Busca batidas na Web
            _ = Task.Run(async () => await GetWebAttendancesAsync());

            // Pega a regra do dia do cache
            _ = Task.Run(async () => await GetRuledayAsync());

            // Notificações
            Notifications();

        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
        }

    } // LoadData

    /// <summary>
    /// A denied permission only warns the user when the activation does not allow working without
    /// GPS. Either way no punch can happen until the GPS check in RegisterAttendance passes.
    /// </summary>
    private static async Task CheckPermissions()
    {

        // Verifica se o app possui permissão para acessar a localização
        var status = await PermissionsHelper.RequestLocationAsync();
        if (status == PermissionStatus.Denied)
        {
            if (!App.ActivationDetails.AllowNoGPS)
                PopupHelper.Show(LanguageResource.GpsNotAuthorized);
        }


    } // CheckPermissions
    private void Notifications()
    {
        // Light kiosk mode skips time card, overtime and demo prompts, since the device is shared
        // between workers.
        if (App.ActivationDetails.LightKiosk)
        {
            return;
        }
        try
        {
            SignTimecardAcquired?.Invoke(this, EventArgs.Empty);
            PendingOvertimeAcquired?.Invoke(this, EventArgs.Empty);

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                if (ActivationHelper.IsDemo())
                {
                    bool trocaParaValido = await Shell.Current.DisplayAlert(
                        LanguageResource.Demo,
                        "Você está utilizando uma versão de demonstração.\nNenhum registro de ponto será contabilizado.\n\nSolicite ao seu RH um código de ativação.",
                        "Já tenho o código e quero ativar",
                        "Entendi, quero continuar como demonstração"
                    );

                    // Ao reativar o sistema a escolha de “continuar demonstração” é perdida.
                    if (trocaParaValido)
                    {
                        // Isso vai permitir ao cliente trocar o código de ativação deles
                        App.Database.RemoveActivation();
                        await Shell.Current.GoToAsync("ActivationPersonalDocumentPage");
                    }
                }
            });

        }

        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
        }

    } //Notifications 

    private async Task LoadInfosAsync()
    {

        // Primeira regra: Verificar se o usuário está logado
        if (Settings.EmployeeID == 0)
        {
            // Estado indicando "Nenhum colaborador logado."
            await Shell.Current.GoToAsync("//PinPage");
            return;
        }

        // Segunda regra: Verificar se o colaborador ainda existe
        Employee = App.Database.GetEmployee(Settings.EmployeeID);  // Recupera as informações do funcionário logado
        if (Employee == null)
        {
            await Shell.Current.GoToAsync("//PinPage");
            return;
        }

        // Carrega as configurações do Usuario
        Settings.LoadEmployeeSettings(Settings.EmployeeID);


        // Coloca o avatar na foto do usuario
        MainThread.BeginInvokeOnMainThread(() =>
        {
            Avatar = EmployeeHelper.AvatarURL(Employee);
        });

    } // LoadInfos

    private void ShowButtons()
    {
        // Atualiza a apresentação de todos os botoes
        // no MainThread pois a alteração dessas variáveis mexem com Observable Collection
        MainThread.BeginInvokeOnMainThread(() =>
        {
            ShowNoAttendances = false;
            ShowRegistryAttendance = Settings.AllowAttendance;
            ShowButtonRequestAttendance = Settings.AllowManualAttendance;
            ShowButtonActivities = Settings.ShowActivities;
            ShowButtonTimeCards = Employee != null && !Employee.NoTimecard;
            ShowButtonLogOut = !Settings.IsIndividual;
            ShowButtonMyAttendances = true;
            // The allowance button appears only when at least one allowance type is cached; a
            // missing database counts as none.
            List<AllowanceTypeModel> allowanceTypes = App.Database?.GetAllowanceType() ?? new List<AllowanceTypeModel>();
            ShowButtonAddAllowance = allowanceTypes.Count > 0;
            // Kiosk mode hides the personal pages after the settings have been applied, so this
            // overrides them.
            if (App.ActivationDetails?.LightKiosk ?? false)
            {
                ShowButtonActivities = false;
                ShowButtonMyAttendances = false;
                ShowButtonAddAllowance = false;
                ShowButtonTimeCards =false;
                
            }
        });

    } // ShowButtons

    private void LoadActivity()
    {
        try
        {
            var activityLog = App.Database.GetActivitylogOpen(Settings.EmployeeID);
            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (activityLog != null)
                {
                    Activity = App.Database.GetActivity(activityLog.ActivityID);
                    HasActivityRunning = Activity != null;
                }
                else
                {
                    HasActivityRunning = false;
                }
            });

        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
        }
    } // LoadActivity

    private async Task StartClockAsync()
    {
        // Move a atualização imediata para no MainThread
        MainThread.BeginInvokeOnMainThread(() =>
        {
            // Atualiza imediatamente com a hora do sistema
            CurrentTime = TimeCheckHelper.DateTimeNow(); // No MainThread
        });

        // The system time is shown at once, then replaced by the server time. When isOk is false,
        // dateTimeError holds the message RegisterAttendance shows later, and punching stays
        // blocked until a later call succeeds.
        var (onlineTime, isOk, Error) = await TimeCheckHelper.OnlineDateTimeNowAsync(Settings.EmployeeID);
        isDateTimeOK = isOk;
        dateTimeError = Error;

        // Atualiza corretamente a hora do Timer no MainThread
        MainThread.BeginInvokeOnMainThread(() =>
        {
            CurrentTime = onlineTime; // Isso notificará corretamente o binding XAML
        });
    } // StartClock

    /// <summary>
    /// Runs on a thread-pool thread and posts the step to the main thread, where StartClockAsync
    /// sets the time. It adds one second per tick to the last value received, so any tick delay
    /// makes the shown time drift until StartClockAsync runs again.
    /// </summary>
    private void UpdateClock(object state)
    {
        if (CurrentTime != null)
        {
            // Como este método é chamado a cada 1 segundo, incrementamos 1 segundo
            MainThread.BeginInvokeOnMainThread(() => CurrentTime = CurrentTime?.AddSeconds(1));  // Atualiza corretamente
        }

    } // UpdateClock

    private void GetAttendances()
    {
        try
        {

            // Consulta as batidas de acordo com um critério 

            var attendances = App.Database.GetAttendances(Settings.EmployeeID, actualAttendance.BaseDate);

            // Caso não tenha batidas limpa o timepair e coloca mensagem que nao tem e encerra
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // The return here only leaves the posted lambda, not GetAttendances; with zero
                // punches the loop below builds nothing, and the final post sets ShowNoAttendances
                // anyway.
                if (attendances.Count == 0)
                {
                    TimePairs.Clear();
                    ShowNoAttendances = true;
                    return;
                }
            });

            // Monta uma lista com as batidas
            List<AttendancesUIModel> attendancesUI = new();


            // Punches are read as alternating in and out in stored order. For example, five
            // punches give pairs (0,1), (2,3) and a lone entry (4) shown with "__:__" as its exit.
            for (int i = 0; i < attendances.Count; i += 2)
            {
                if (i <= attendances.Count)
                {
                    var timePair = new AttendancesUIModel
                    {
                        TimeIn = attendances[i].EventDateTime.Value,
                        TextIn = attendances[i].EventDateTime.Value.ToString("HH:mm"),
                    };

                    // Verifica se há um par, caso contrário adiciona apenas TimeIn
                    if (i + 2 <= attendances.Count)
                    {
                        timePair.TimeOut = attendances[i + 1].EventDateTime.Value;
                        timePair.TextOut = attendances[i + 1].EventDateTime.Value.ToString("HH:mm");

                        // Only hours and minutes are shown, so a pair longer than 24 hours loses
                        // its days. A negative or zero span is shown as 00:00.
                        TimeSpan delta = timePair.TimeOut - timePair.TimeIn;
                        if (delta > TimeSpan.Zero)
                            timePair.TextWorkedHours = $"{delta.Hours:D2}:{delta.Minutes:D2}";
                        else
                            timePair.TextWorkedHours = "00:00";
                    }
                    else
                    {
                        // Se meio período, deixe informado que não há saida no TimeOut
                        timePair.TextOut = "__:__";
                    };

                    attendancesUI.Add(timePair);

                }
            } // FOR

            // Limpa a lista e coloca novas batidas
            MainThread.BeginInvokeOnMainThread(() =>
            {
                TimePairs.Clear();
                foreach (var timePair in attendancesUI)
                {
                    TimePairs.Add(timePair);
                }
                ShowNoAttendances = attendancesUI.Count == 0;
            });

        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
        }

    } // GetAttendances

    /// <summary>
    /// When the current open day is not today, for example a shift that started yesterday and is
    /// still open, both days are fetched. The local day and punch list are then rebuilt from the
    /// updated data.
    /// </summary>
    private async Task GetWebAttendancesAsync()
    {
        try
        {

            if (actualAttendance == null) return;     

            if (actualAttendance.BaseDate.Date == TimeCheckHelper.DateTimeNow().Date)
            {
                await AttendanceController.GetWebAttendancesAsync(Settings.EmployeeID, TimeCheckHelper.DateTimeNow().Date);
            }
            else
            {
                await AttendanceController.GetWebAttendancesAsync(Settings.EmployeeID, actualAttendance.BaseDate);
                await AttendanceController.GetWebAttendancesAsync(Settings.EmployeeID, TimeCheckHelper.DateTimeNow().Date);
            }

            actualAttendance = await AttendanceHelper.GetActualAttendanceAsync(Settings.EmployeeID);
            MainThread.BeginInvokeOnMainThread(() => CurrentDay = actualAttendance.BaseDate.ToString("D", App.ActualCulture));
            GetAttendances();

        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
        }
    }

    [RelayCommand]
    public async Task RefreshRuledayAsync()
    {
        try
        {
            await RuleDayController.GetRuleDaysAsync(Settings.EmployeeID, true);
            await GetRuledayAsync();
        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
        }
    }

    public async Task GetRuledayAsync()
    {
        try
        {
            var ruleDay = await AttendanceHelper.GetRuleDayAsync(Settings.EmployeeID, actualAttendance.BaseDate);

            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (ruleDay != null)
                {
                    // A zero regular work time means a day off; the shimmer is cleared before the
                    // early return.
                    if (ruleDay.RegularWorkTime == TimeSpan.Zero)
                    {
                        TodayRule = "Você não tem escala para hoje";
                        ShimTodayRule = false;
                        return;
                    }
                    else if (ruleDay.RuleTypeID == (int)PayrollRuleType.Varied)
                    {
                        TodayRule = ruleDay.RuleDayTitle;
                    }
                    else
                    {
                        // The second interval appears only when Out2 is set. For example, "08:00 -
                        // 12:00 / 13:00 - 17:00" against a single "08:00 - 17:00".
                        string baseTime = (ruleDay.Out2 != null)
                            ? $"{FunctionsHelper.ConvertTime(ruleDay.In1)} - {FunctionsHelper.ConvertTime(ruleDay.Out1)} / " +
                            $"{FunctionsHelper.ConvertTime(ruleDay.In2)} - {FunctionsHelper.ConvertTime(ruleDay.Out2)}"
                            : FunctionsHelper.ConvertTime(ruleDay.In1) + " - " + FunctionsHelper.ConvertTime(ruleDay.Out1);

                        TodayRule = baseTime;
                    }
                }
                else
                {
                    TodayRule = "sem regra";
                }
                ShimTodayRule = false;

            });

        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
        }

    } // GetTodayRule

    [RelayCommand]
    private async Task OpenActivities()
    {

        await Shell.Current.GoToAsync("ActivityListPage");
        try
        {
            if (Settings.ShowStartActivities) Settings.ShowStartActivities = false;
        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
        }

    } // OpenActivities

    #endregion

    #region ### SINCRONIZAÇÃO DE PONTOS

    /// <summary>
    /// Counts unsynced punches in the local database. Zero shows the OK text and clears the pending
    /// flag; otherwise the count goes into the SyncPending format string.
    /// </summary>
    private void UpdateSyncStatus(bool isSyncing)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            IsSyncing = isSyncing;
            SyncStatus = "";
            int attendancesPendingSync = App.Database.GetAttendancesUnsync().Count;
            if (attendancesPendingSync == 0)
            {
                IsSyncing = false;
                SyncStatus = LanguageResource.SyncOk;
                SyncPending = false;
            }
            else
            {
                SyncPending = true;

                if (!IsSyncing)
                {
                    IsSyncing = false;
                }

                SyncStatus = string.Format(LanguageResource.SyncPending, attendancesPendingSync);
            }
        });
    }
    /// <summary>
    /// The status is shown as syncing before the upload and recounted afterwards, even when the
    /// upload throws; such an exception still reaches the caller.
    /// </summary>
    private async Task SyncAttendancesAsync()
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            UpdateSyncStatus(true);
        });
        try
        {
            await AttendanceController.UploadAttendancesAsync().ConfigureAwait(false);
        }
        finally
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                UpdateSyncStatus(false);
            });
        }
    } // SyncAttendances

    #endregion

    #region ### REGISTRA O PONTO BACKGROUND

    private async Task ShowAlert(string message)
    {
        // Criar as opções do Snackbar com a cor personalizada
        var snackbarOptions = new SnackbarOptions
        {
            BackgroundColor = Color.FromArgb("#022D57"), // Cor de fundo do Snackbar (azul escuro)
            TextColor = Colors.White,  // Cor do texto (branco para visível no fundo escuro)
            ActionButtonTextColor = Colors.Yellow, // Cor dos botões
            CornerRadius = new CornerRadius(10), // Bordas arredondadas
            Font = Microsoft.Maui.Font.SystemFontOfSize(18),
        };

        // Exibir o Snackbar com a mensagem e opções personalizadas
        await CommunityToolkit.Maui.Alerts.Snackbar.Make(
            message,
            actionButtonText: "",
            visualOptions: snackbarOptions
        ).Show();

    }

    /// <summary>
    /// Each check returns early and leaves the finally to release the button, so only one guard
    /// stops a punch at a time. The order runs GPS, fence, server time, pending overtime, open
    /// punch, automatic time, then photo.
    /// </summary>
    [RelayCommand]
    async Task RegisterAttendance()
    {
        // Verifica vazio, se estiver preenchendo impede que clique duplo grave duas vezes.
        if (IsBusy) return;

        try
        {
            // Desabilita para evitar cliques duplos
            AllowRegister = false;
            IsBusy = true; // Bloqueia a tela para mostrar carregando dentro do XAML


            // Verifica se conseguiu localizar o GPS
            if (geolocation.HasProblem)
            {
                PopupHelper.Show(GeolocationHelper.GPSError(geolocation.Problem));
                await GetGPSAsync();
                return;
            }

            // Verifica cerca virtual
            if (!virtualFenceIsOK)
            {
                PopupHelper.Show("", $"{LanguageResource.VirtualFenceMandatory}\n{LanguageResource.TryAgain}");
                await RefreshLocaleAsync();
                return;
            }

            // Verifica se conseguiu a data e hora correta
            if (CurrentTime == null || !isDateTimeOK)
            {
                await ShowAlert(dateTimeError);
                await StartClockAsync();
                return;
            }

            // Regra para verificar se tem hora extra pendente de justificativa
            if (Settings.LastOvertimeRequired  && LastOvertime.BaseDate != null && await NetworkHelper.IsConnectedAsync())
            {
                LastOvertime = await OvertimeController.GetLastOvertime(Settings.EmployeeID, true);
                if (LastOvertime.BaseDate != null)
                {

                    if (await Shell.Current.DisplayAlert(LanguageResource.NotificationPendingOverTime, $"{LanguageResource.OvertimeJustificationMandadory}\n{LanguageResource.CorrectPage}", LanguageResource.RequestOvertimeTitle, LanguageResource.OkGotIt))
                    {
                        await RequestOvertime();
                    }
                    return;
                }
            }

            // Verifica se existe batida aberta e se tem que ajustar o valor
            if (actualAttendance.OpenAttendance && Settings.JumpOdd.Date != actualAttendance.BaseDate.Date)
            {
                if (await Shell.Current.DisplayAlert(LanguageResource.OpenAttendance, $"{ LanguageResource.DetectedOpenAttendance}\n{LanguageResource.CorrectPage}", LanguageResource.AjustPunch, LanguageResource.OkGotIt))
                {
                    await RequestAttendance();
                }
                return;
            }

            // Grava um valor aleatorio para ser atualiza, comparada se estiver offline
            // Desta forma, caso o cliente punhe várias batidas, sabemos como validar no servidor se estamos enviando várias batida por conta de um dessincronismo do servidor e registro local
            // A new GUID is stored before every punch attempt, so a punch repeated by server and
            // local desynchronisation can be told apart.
            Settings.SyncGUID = Guid.NewGuid().ToString();

            // Se configurado, verifica se o aparelho está com o Hora Automática do Android ativo
            if (! await AttendanceHelper.ValidateAutomaticDateTime())
                return;
            
                // Se estiver configurado, faz foto antes de fazer o registro do ponto
                if (Settings.PhotoInAttendances)
            {
                await Shell.Current.GoToAsync($"CameraPage?CurrentTime={CurrentTime!.Value}",true);
                return;
            }


            
            // REGISTRA O PONTO
            var result =  await AttendanceHelper.RegisterAttendanceAsync(Settings.EmployeeID, geolocation, address,  CurrentTime);

            if(result != null && !result.IsSuccess)
            {
                PopupHelper.Show(result.ErrorTitle , result.ErrorMessage);
                return;
                
            }


            if (result == null)
            {
                await Shell.Current.DisplayAlert("Problema não identificado", "Ocorreu um erro não identificado, tente novamente.", LanguageResource.OkGotIt);
                MonitorHelper.TrackEvent("RegisterAttendanceAsync", new Dictionary<string, string>
                {
                    { "CompanyID", Settings.CompanyID.ToString() },
                    { "EmployeeID", Settings.EmployeeID.ToString() },

                });
                return;
            }

            PopupHelper.Show(LanguageResource.Success, LanguageResource.PunchInSucess);
            // Devices that stay logged in sync and refresh in place. Otherwise the session ends on
            // the PIN page after a refresh message is sent.
            if (Settings.StayConnected)
            {
                // Manda tentar Sincronizar
                await SyncAttendancesAsync();
                // Atualiza as batidas na tela
                GetAttendances();
            }
            else
            {
                // Muda a tela e recarrega as batidas na tela certo
                MessengerNotification(new MessengerModel { DoRefresh = true });
                WeakReferenceMessenger.Default.Send(new MessengerSyncAttendancesService(true));
                await Shell.Current.GoToAsync("//PinPage");
            }
        }
        catch (Exception ex)
        {
            IsBusy = false;
            MonitorHelper.TrackError(ex, new Dictionary<string, string>
                {
                    { "CompanyID", Settings.CompanyID.ToString() },
                    { "EmployeeID", Settings.EmployeeID.ToString() },
                }
                );
        }
        finally
        {
            // Remove tela de carregando em qualquer cenário
            IsBusy = false;
            AllowRegister = true; 
        }

    } // RegisterAttendance



    #endregion

    #region ### COMANDOS DE FUNCIONALIDADES

    [RelayCommand]
    private async Task OpenTimeCards()
    {
        await Shell.Current.GoToAsync("TimeCardListPage");
    } // OpenTimeCards

    [RelayCommand]
    private async Task LogOut()
    {
        await Shell.Current.GoToAsync("LogOutPage");
    } //     LogOut

    [RelayCommand]
    private async Task OpenAttendances()
    {
        await Shell.Current.GoToAsync("AttendancesListPage");
    } // OpenAttendances

    [RelayCommand]
    private async Task RequestAttendance()
    {
        // The last 31 days of punches are cached in App so that the day page can show them without
        // fetching again.
        App.AttendancesCache = await AttendanceController.GetAttendances(Settings.EmployeeID, 31);
        Dictionary<string, object> parameters = new()
        {
            { "BaseDate", actualAttendance.BaseDate }
        };
        await Shell.Current.GoToAsync("AttendanceDayPage", parameters);

    } // RequestAttendance

    [RelayCommand]
    private async Task SignPendingTimeCard()
    {
        if (TimeCardPendingSign == null) return;
        Dictionary<string, object> parameters = new()
        {
            { "TimeCard", TimeCardPendingSign }
        };
        await Shell.Current.GoToAsync("TimeCardPage", parameters);

    } // SignPendingTimeCard
    [RelayCommand]
    private async Task RequestOvertime()
    {
        if ((LastOvertime == null) || (LastOvertime.BaseDate == null)) return;
        Dictionary<string, object> parameters = new()
        {
            { "LastOvertime", LastOvertime }
        };

        await Shell.Current.GoToAsync("OverTimeRequisitionPage", parameters);

    } // RequestOvertime

    [RelayCommand]
    private async Task ActivityRunning()
    {
        if (Activity == null) return;

        Dictionary<string, object> parameters = new()
        {
            { "Activity", Activity }
        };

        await Shell.Current.GoToAsync("ActivityPage", parameters);

    } // ActivityRunning

    [RelayCommand]
    private async Task RequestAllowance()
    {

        Dictionary<string, object> parameters = new()
        {
            { "BaseDate", actualAttendance.BaseDate.Date }
        };

        await Shell.Current.GoToAsync("RequestAllowancePage", parameters);


    } // RequestAllowance

    // Coleta a geolocalização do colaborador
    [RelayCommand]
    private async Task GetGPSAsync(int attempt = 1)
    {
        try
        {          

            // Atualização do UI na thread principal

                await MainThread.InvokeOnMainThreadAsync(async () =>
                {

                    // Chamada assíncrona para obter a geolocalização (sem necessidade de ação no UI aqui)
                    geolocation = await GeolocationHelper.GetGeolocationAsync();

                });

       
    
            // Verifica se o resultado da geolocalização é válido
            if (!geolocation.HasProblem)
            {
                // Obtenção da localização (aqui não há atualização do UI diretamente, então não precisa da thread principal)
                locale = await LocaleHelper.GetLocaleAsync(geolocation);
            }


            // Chama o evento de GPS (sem necessidade de interação com o UI diretamente)
            GPSAcquired?.Invoke(this, EventArgs.Empty);

            
            // Se o problema for de precisão da localização, tenta novamente
            if (geolocation.HasProblem && geolocation.Problem == GPSError.AccuracyNotAchieved)
            {
                if (attempt < MaxRetries)
                {
                    GpsAttempt = $"Revalidando GPS {attempt} de {MaxRetries}";
                    await Task.Delay(InitialDelay * attempt);
                    await MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        await GetGPSAsync(attempt + 1);
                    });
                    
                    return;
                }
                else
                {
                    GpsAttempt = "GPS possui problemas";
                }
            }
        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
        }
    }




    private async Task GetAddressAsync()
    {
        try
        {
            address = await GeolocationHelper.FillAddressAsync(geolocation);
            AddressAcquired?.Invoke(this, EventArgs.Empty);
        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
        }

    }



    [RelayCommand]
    public async Task RefreshLocaleAsync()
    {
        await LocaleController.GetLocales(false, true);
        await GetGPSAsync();
    }

    /// <summary>
    /// The steps run one after another. Upload runs before DeleteSyncedAttendances so that unsent
    /// punches are not removed, and settings are reloaded before ShowButtons reads them.
    /// </summary>
    [RelayCommand]
    public async Task Refresh()
    {
        // Verifica vazio, se estiver recarregando grava duas vezes.
        if (IsRefreshing) return;
        try
        {
            IsRefreshing = true;

            // Atualiza os locais para garantir consistencia com a Cerca Virtual
            await RefreshLocaleAsync();

            // Atualiza os dados de contatos de emergência, organização e informativos
            await ActivationController.UpdateEquipmentAsync(true); 

            // Atualiza as batidas pendentes de sincronização, manda batidas que sincronizaram em outro equipamento
            await AttendanceController.UploadAttendancesAsync();

            // Atualiza os tipos de abono de folha
            await AllowancesController.GetAllowanceTypesAsync(true);

            // Atualiza dados do colaborador
            Employee = App.Database.GetEmployee(Settings.EmployeeID); 
            App.EmployeeInfo = Employee;

            // Atualiza regras de hoje e do mês
            await RuleDayController.GetRuleDaysAsync(Settings.EmployeeID, true);

            // Deleta as batidas de 1 dia e as confirmadas
            AttendanceHelper.DeleteSyncedAttendances();

            // Atualiza as configurações do collaborador e mostra os botoes para ele
            Settings.LoadEmployeeSettings(Settings.EmployeeID);
            ShowButtons();

        }
        catch (Exception ex) 
        { 
            MonitorHelper.TrackError(ex); 
        }
        finally
        {
            IsRefreshing = false;
        }

    }




    #endregion
}
