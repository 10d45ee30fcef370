/*
 * Writes sample attendance events through App.Database.SaveAttendance and builds sample
 * justification requests in memory. The three scenario methods first call
 * App.Database.APENAS_PARA_DEBUGS_DELETEAttendances. They then pass a midnight base date and clock
 * offsets to RegistraHorario, which turns each offset into one saved record.
 * CompleteAttendanceModels saves four records itself, and ListJustifications touches no database.
 */
using MiriRo.Enum;
using MiriRo.Models;
using MiriRo.Services;

namespace MiriRo.Mock;

public static class AttendanceMock
{
    public static void CriaMarcacaoAbertaDia(int employeeID, int diasAnteriores = 1)
    {
        App.Database.APENAS_PARA_DEBUGS_DELETEAttendances();

        var now = DateTime.Now.Date;
        // With the default diasAnteriores of 1 the base is yesterday at 00:00; a value of 0 gives
        // today and a negative value gives a future date.
        var baseDate = now.AddDays(-1 * diasAnteriores);

        // All three events, at 08:12, 11:33 and 18:48, fall on the base date itself.
        RegistraHorario(baseDate, employeeID, new TimeSpan(08, 12, 0));
        RegistraHorario(baseDate, employeeID, new TimeSpan(11, 33, 0));
        RegistraHorario(baseDate, employeeID, new TimeSpan(18, 48, 0));
    }

    public static void CriaMarcacaoAbertaNoite(int employeeID, int diasAnteriores = 1)
    {
        App.Database.APENAS_PARA_DEBUGS_DELETEAttendances();

        var now = DateTime.Now;
        now = now.Date;
        var baseDate = now.AddDays(-1 * diasAnteriores);

        RegistraHorario(baseDate, employeeID, new TimeSpan(19, 06, 0));
        RegistraHorario(baseDate, employeeID, new TimeSpan(22, 12, 0));
        // This span is one day, one hour and twenty minutes, so the event lands at 01:20 on the
        // day after the base date while its BaseDate stays on the earlier day.
        RegistraHorario(baseDate, employeeID, new TimeSpan(1, 1, 20, 0));
    }

    public static void CriaMarcacaoCompletaNoite(int employeeID)
    {
        App.Database.APENAS_PARA_DEBUGS_DELETEAttendances();
        var now = DateTime.Now;
        now = now.Date;
        var baseDate = now.AddDays(-1);

        RegistraHorario(baseDate, employeeID, new TimeSpan(19, 06, 0));
        RegistraHorario(baseDate, employeeID, new TimeSpan(22, 12, 0));
        RegistraHorario(baseDate, employeeID, new TimeSpan(23, 20, 0));
        // The marks follow CriaMarcacaoAbertaNoite with an added 23:20, and this span puts the
        // fourth event at 06:20 the next day, so the shift holds four marks.
        RegistraHorario(baseDate, employeeID, new TimeSpan(1, 06, 20, 0));
    }

    /// <summary>
    /// Builds one record per call with a fresh GUID string, BaseDate and SyncDate both set to the
    /// base date, and EventDateTime as the base date plus the offset.
    /// </summary>
    static void RegistraHorario(DateTime baseDate, int employeeID, TimeSpan eventDateTime)
    {

        App.Database.SaveAttendance(new AttendanceModel
        {
            BaseDate = baseDate,
            EmployeeID = employeeID,
            EventDateTime = baseDate.Add(eventDateTime),
            SyncGUID = Guid.NewGuid().ToString(),
            SyncDate = baseDate
        });

    }

    /// <summary>
    /// Saves four records at time plus 10, 15, 20 and 30 minutes past baseDate, all with the same
    /// sample address; for time 08:00 on a midnight baseDate the events fall at 08:10, 08:15, 08:20
    /// and 08:30. Any clock part already in baseDate shifts every event by that amount.
    /// </summary>
    public static void CompleteAttendanceModels(DateTime baseDate, TimeSpan time)
    {
        App.Database.SaveAttendance(new AttendanceModel
        {
            BaseDate = baseDate,
            EventDateTime = baseDate.AddMinutes(time.TotalMinutes + 10),
            SyncGUID = Guid.NewGuid().ToString(),
            StreetName = "Rua Exemplo, 100",
            CompleteAddress = "Rua Exemplo, 100, 00000-000, Cidade Exemplo",
            Country = "Brasil",
            CountryCode = "BRA",
            PostalCode = "00000-000"
        });
        App.Database.SaveAttendance(new AttendanceModel
        {
            BaseDate = baseDate,
            EventDateTime = baseDate.AddMinutes(time.TotalMinutes + 15),
            SyncGUID = Guid.NewGuid().ToString(),
            StreetName = "Rua Exemplo, 100",
            CompleteAddress = "Rua Exemplo, 100, 00000-000, Cidade Exemplo",
            Country = "Brasil",
            CountryCode = "BRA",
            PostalCode = "00000-000"
        });
        App.Database.SaveAttendance(new AttendanceModel
        {
            BaseDate = baseDate,
            EventDateTime = baseDate.AddMinutes(time.TotalMinutes + 20),
            SyncGUID = Guid.NewGuid().ToString(),
            StreetName = "Rua Exemplo, 100",
            CompleteAddress = "Rua Exemplo, 100, 00000-000, Cidade Exemplo",
            Country = "Brasil",
            CountryCode = "BRA",
            PostalCode = "00000-000"
        });
        App.Database.SaveAttendance(new AttendanceModel
        {
            BaseDate = baseDate,
            EventDateTime = baseDate.AddMinutes(time.TotalMinutes + 30),
            SyncGUID = Guid.NewGuid().ToString(),
            StreetName = "Rua Exemplo, 100",
            CompleteAddress = "Rua Exemplo, 100, 00000-000, Cidade Exemplo",
            Country = "Brasil",
            CountryCode = "BRA",
            PostalCode = "00000-000"
        });
    }

    /// <summary>
    /// Returns a new in-memory list of two requests, one approved and one pending, without saving
    /// either.
    /// </summary>
    public static List<AllowanceRequestModel> ListJustifications()
    {
        // Reading the clock once keeps the dates consistent: created three days back, reviewed two
        // days back, approved now.
        var dataAtual = DateTime.Now;
        var list = new List<AllowanceRequestModel>
        {
            new AllowanceRequestModel
            {
                AllowanceTypeID = 1,
                AllowanceType = "StaticHelper.TypeJustificationList.FirstOrDefault().AllowanceTypeTitle",
                ApproverNotes = "Fui levar filha no médico",
                ApproveStatusID = ApproveStatus.Approved,
                ApprovedBy = "Aprovador Exemplo",
                ReviewedBy = "Revisor Exemplo",
                CreatedDate = dataAtual.AddDays(-3),
                ReviewedDate = dataAtual.AddDays(-2),
                ApprovedDate = dataAtual
            },
            new AllowanceRequestModel
            {
                ApproveStatusID = ApproveStatus.Pending,
                AllowanceTypeID = 1,
                AllowanceType = "StaticHelper.TypeJustificationList.FirstOrDefault().AllowanceTypeTitle",
                CreatedDate = dataAtual.AddDays(-3),
                ApproverNotes = "Fui levar o cachorro na escola",
            }
        };

        return list;
    }
}
