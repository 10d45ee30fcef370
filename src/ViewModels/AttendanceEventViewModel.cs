/*
 * Backs a page that shows one attendance record, received as a navigation query parameter. When
 * Attendance is assigned, OnAttendanceChanged derives the justification text and the action
 * button's label, notes and enabled state from the record's approval status and
 * Settings.AllowManualAttendance. The Action command switches on the same status and runs either a
 * discard POST or an undo-discard GET. On success, both requests show a snackbar, broadcast a
 * refresh message and navigate back one page. IsBusy keeps each request from running again while
 * one is still in progress.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MiriRo.Enum;
using MiriRo.Helpers;
using MiriRo.Models;
using MiriRo.Services;

namespace MiriRo.ViewModels;

[QueryProperty(nameof(Attendance), nameof(Attendance))]
public partial class AttendanceEventViewModel : BaseViewModel
{

    #region Public Props

    /// <summary>
    /// Filled from the "Attendance" query parameter; assigning it runs OnAttendanceChanged, which
    /// sets every action-related property below.
    /// </summary>
    [ObservableProperty]
    private AttendanceModel _attendance = new();

    [ObservableProperty]
    private string _emptyView = "";

    [ObservableProperty]
    private bool _isRefreshing = false;

    [ObservableProperty]
    private bool _isVisibleJustification = false;

    [ObservableProperty]
    private string _actionButtonText = "";

    [ObservableProperty]
    private string _actionNotes = "";

    [ObservableProperty]
    private string _justification = "";

    /// <summary>
    /// Enabled only for Pending, and for Automatic or Discarded when manual attendance is allowed,
    /// which matches the cases Action dispatches.
    /// </summary>
    [ObservableProperty]
    private bool _actionIsEnable = false;

    #endregion

    #region Commands Props

    [RelayCommand]
    private async Task Action()
    {
        // Any other status, such as Approved or Reproved, matches no case and the command does
        // nothing.
        switch (Attendance.ApproveStatusID)
        {
            case (int)ApproveStatus.Pending:
                await DiscardAttendance();
                break;
            case (int)ApproveStatus.Automatic:
                await DiscardAttendance();
                break;
            case (int)ApproveStatus.Discarded:
                await UndoDiscardAttendance();
                break;
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Used by the Automatic and Discarded cases when Settings.AllowManualAttendance is false, so
    /// both show the same policy message.
    /// </summary>
    private void DenyChange()
    {
        ActionButtonText = "Nenhuma ação não permitida";
        ActionNotes = "Devido à políticas, você não pode fezer ajustes.";
        ActionIsEnable = false;
    }

    private async Task DiscardAttendance()
    {
        // Returns silently while another request runs, so repeated taps don't send duplicate
        // discards.
        if (IsBusy)
            return;

        try
        {
            IsBusy = true;

            // The employee ID comes from the record itself and the worker reason is a fixed text,
            // unlike undo, which sends the logged-in employee as auditor.
            ResultService result = await RestService.PostAsync(new DiscardAttendanceModel()
            {
                AttendanceRegisterID = Attendance.AttendanceRegisterID,
                EmployeeID = Attendance.EmployeeID,
                WorkerReason = "Desconsiderado pelo funcionário"
            }, AppConfig.URIDiscardAttendance, true);

            if (result.IsSuccess)
            {
                await NavigateToPreviousPageWithUpdateAsync("Marcação desconsiderada");

                return;
            }

            // On a failed result the user stays on the page and sees the service's error message.
            PopupHelper.Show("Erro", result.ErrorMessage);
        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
            PopupHelper.Show("Erro inesperado", "Por algum motivo sua requisição não foi completada.\nPor favor tente novamente.");
        }
        finally
        {
            // Reset in finally so the guard clears after success, failure or an exception.
            IsBusy = false;
        }
    }

    private async Task UndoDiscardAttendance()
    {
        if (IsBusy)
            return;

        try
        {
            IsBusy = true;

            // Both identifiers travel in the query string; auditemployeeID is the logged-in user
            // from Settings, not the record's EmployeeID.
            ResultService result = await RestService.GetAsync($"{AppConfig.URIUndoDiscardAttendance}?attendanceRegisterID={Attendance.AttendanceRegisterID}&auditemployeeID={Settings.EmployeeID}", true);

            if (result.IsSuccess)
            {
                await NavigateToPreviousPageWithUpdateAsync("Marcação retornada");

                return;
            }

            PopupHelper.Show("Erro", result.ErrorMessage);
        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
            PopupHelper.Show("Erro inesperado", "Por algum motivo sua requisição não foi completada.\nPor favor tente novamente.");
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// Sends the refresh message before navigating back, so the previous page can reload the
    /// changed record.
    /// </summary>
    private static async Task NavigateToPreviousPageWithUpdateAsync(string message)
    {
        SnackbarHelper.Show(message, false, 5);

        MessengerNotification(new MessengerModel()
        {
            DoRefresh = true
        });

        // ".." pops one level of Shell navigation, with animation.
        await Shell.Current.GoToAsync("..", true);
    }

    partial void OnAttendanceChanged(AttendanceModel value)
    {
        // A null value leaves every derived property as it was.
        if (value == null)
            return;

        IsVisibleJustification = !string.IsNullOrWhiteSpace(value?.WorkerReason) || !string.IsNullOrWhiteSpace(value?.ManagerReason);

        // Joins the two reasons with no separator, and a null part adds nothing: "A" and null give
        // "A", while "A" and "B" give "AB".
        Justification = value?.WorkerReason + value?.ManagerReason;

        // A null ApproveStatusID is treated as None.
        switch ((ApproveStatus)(value?.ApproveStatusID ?? (int)ApproveStatus.None))
        {
            case ApproveStatus.None:
                ActionButtonText = "Nenhuma ação não permitida";
                ActionNotes = "Uma marcação incluída pelo gestor ou RH não pode ser modificada pelo colaborador.";
                ActionIsEnable = false;
                break;
            case ApproveStatus.Pending:
                ActionButtonText = "Cancelar requisição";
                ActionNotes = "Ao cancelar uma requisição não aprovada, ela será excluída em definitivo.";
                ActionIsEnable = true;
                break;
            case ApproveStatus.Approved:
                ActionButtonText = "Nenhuma ação não permitida";
                ActionNotes = "Uma requisição já aprovada não pode ser modificada pelo colaborador.";
                ActionIsEnable = false;
                break;
            case ApproveStatus.Automatic:
                if (!Settings.AllowManualAttendance)
                {
                    DenyChange();

                    break;
                }

                ActionButtonText = "Desconsiderar marcação";
                ActionNotes = "Uma marcação original poderá ser desconsiderada e não será calculada em sua jornada de trabalho, ainda sim, continuará aparencendo no espelho de ponto e em auditorias.\nEsta operação poderá ser desfeita.";
                ActionIsEnable = true;
                break;
            case ApproveStatus.Reproved:
                ActionButtonText = "Nenhuma ação não permitida";
                ActionNotes = "Uma requisição reprovada não será considerada em sua jornada de trabalho.";
                ActionIsEnable = false;
                break;
            case ApproveStatus.Discarded:
                if (!Settings.AllowManualAttendance)
                {
                    DenyChange();

                    break;
                }

                ActionButtonText = "Desfazer a operação";
                ActionNotes = "Uma marcação descartada pode ser desfeita e voltar a ser calculada em sua jornada de trabalho.";
                ActionIsEnable = true;
                break;
            // An unknown status clears only the label; the notes and enabled state keep their
            // previous values.
            default:
                ActionButtonText = "";

                break;
        }
    }

    #endregion
}
