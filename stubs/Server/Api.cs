// Stand-in for the app's backend API at {URIServer}/appv2: every call the app makes, computed from the store.
// Refusals are 4xx with one plain sentence; commands answer an empty 200.
using System.Globalization;
using System.Security.Cryptography;
using System.Text.Json;

namespace MiriRo.Server;

public record ActivationIn(string AppCode1, string AppCode2, string SerialNumber, string PersonalDocument);
public record DiscardIn(int AttendanceRegisterID, int EmployeeID, string WorkerReason);

public static class Api
{
    const int Automatic = 1, Pending = 2, Reproved = 4, Discarded = 6;
    static readonly string[] Open = ["/appv2/Activation", "/appv2/ActivationByPersonalDocument", "/appv2/GetEmployeeByPersonalDocument"];

    static IResult No(int status, string sentence) => Results.Text(sentence, "text/plain; charset=utf-8", statusCode: status);
    static string Norm(string s) => new string((s ?? "").Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();
    static Session S(HttpContext c) => (Session)c.Items["s"];

    public static void Map(WebApplication app, Store db)
    {
        var gate = new SemaphoreSlim(1, 1);
        app.Use(async (c, next) =>
        {
            await gate.WaitAsync();
            try
            {
                var path = c.Request.Path.Value ?? "";
                if (path.StartsWith("/appv2/", StringComparison.OrdinalIgnoreCase)
                    && !Open.Any(o => path.Equals(o, StringComparison.OrdinalIgnoreCase) || path.StartsWith(o + "/", StringComparison.OrdinalIgnoreCase)))
                {
                    if (!db.Sessions.TryGetValue(c.Request.Headers["AUTH-TOKEN"].ToString(), out var s)
                        || db.Equipments.FirstOrDefault(e => e.EquipmentID == s.EquipmentID)?.Active != true)
                    {
                        c.Response.StatusCode = 401;
                        await c.Response.WriteAsync("This device is not activated or its activation is no longer valid.");
                        return;
                    }
                    c.Items["s"] = s;
                }
                await next();
            }
            finally { gate.Release(); }
        });

        // Helpers over the store.
        Employee Emp(HttpContext c, int id) => db.EmployeesOf(S(c)).FirstOrDefault(e => e.EmployeeID == id);
        IResult NotHere() => No(403, "This employee is not available on this device.");
        IEnumerable<Punch> Counted(int emp) => db.Punches.Where(p => p.EmployeeID == emp && p.ApproveStatusID != Discarded && p.ApproveStatusID != Reproved);
        double Worked(IEnumerable<Punch> day)
        {
            var t = day.Select(p => p.EventDateTime.Value).Order().ToList();
            double h = 0;
            for (int i = 0; i + 1 < t.Count; i += 2) h += (t[i + 1] - t[i]).TotalHours;
            return Math.Round(h, 4);
        }
        RuleDay Rule(int emp, DateTime date)
        {
            var s = db.Schedules.FirstOrDefault(x => x.EmployeeID == emp);
            var r = s == null ? null : db.RuleDays.FirstOrDefault(x => x.PayrollRuleDayID == s.Week[(int)date.DayOfWeek]);
            return r == null ? null : r with { EmployeeID = emp, BaseDate = date.Date, WeekDay = (int)date.DayOfWeek, PayrollRuleTitle = s.PayrollRuleTitle };
        }
        double Regular(int emp, DateTime date) => Rule(emp, date)?.RegularWorkTime?.TotalHours ?? 0;
        IEnumerable<DateTime> Days(DateTime from, DateTime to) { for (var d = from.Date; d <= to.Date; d = d.AddDays(1)) yield return d; }
        object ActivationOf(Equipment e, string token, string name) => new
        {
            e.EquipmentID, db.Company.CompanyName, e.SerialNumber, Token = token, EquipmentName = name, e.AllowFacial, e.AllowPIN, e.AllowNoGPS,
            e.AllowNoAutomaticTime, e.BlockNotInVirtualFence, e.ShowConfig, e.LightKiosk, e.TimezoneOffset, e.AppCode1, e.AppCode2, HasError = false, Error = ""
        };

        app.MapGet("/", () => Results.Text($"MiriRo backend stand-in for {db.Company.CompanyName}"));
        var g = app.MapGroup("/appv2");

        // Activation and employees.
        g.MapPost("Activation", (ActivationIn a) =>
        {
            var e = db.Equipments.FirstOrDefault(x => x.Active && Norm(x.AppCode1) == Norm(a.AppCode1) && Norm(x.AppCode2) == Norm(a.AppCode2) && Norm(a.AppCode1) != "");
            if (e == null) return No(400, "These activation codes do not match any active device.");
            e.SerialNumber = a.SerialNumber;
            e.ActivationDate = DateTime.Now;
            return Results.Ok(ActivationOf(e, db.NewSession(e.EquipmentID, (int)e.EmployeeID), e.EquipmentName));
        });
        g.MapPost("ActivationByPersonalDocument", (ActivationIn a) =>
        {
            var emp = db.Employees.FirstOrDefault(x => Norm(x.PersonalDocument) == Norm(a.PersonalDocument) && Norm(a.PersonalDocument) != "");
            if (emp == null) return No(404, "No employee has this personal document.");
            var e = db.Equipments.FirstOrDefault(x => x.EquipmentID == db.Company.PersonalEquipmentID && x.Active);
            if (e == null) return No(403, "This company does not allow activation by personal document.");
            return Results.Ok(ActivationOf(e with { SerialNumber = a.SerialNumber, AppCode1 = null, AppCode2 = null }, db.NewSession(e.EquipmentID, emp.EmployeeID), $"{e.EquipmentName} - {emp.FullName}"));
        });
        g.MapGet("GetEmployeeByPersonalDocument/{document}", (string document) =>
        {
            var emp = db.Employees.FirstOrDefault(x => Norm(x.PersonalDocument) == Norm(document));
            return emp == null ? No(404, "No employee has this personal document.") : Results.Ok(emp with { PIN = "", Password = "" });
        });
        g.MapGet("GetEquipment", (HttpContext c) =>
        {
            var e = db.Equipments.First(x => x.EquipmentID == S(c).EquipmentID);
            return Results.Ok(S(c).EmployeeID > 0 ? e with { EmployeeID = S(c).EmployeeID, AppCode1 = null, AppCode2 = null } : e);
        });
        g.MapGet("ListEmployees", (HttpContext c) => db.EmployeesOf(S(c)).ToList());
        g.MapGet("Login/{pin}/{password}", (HttpContext c, string pin, string password) =>
        {
            var emp = db.EmployeesOf(S(c)).FirstOrDefault(x => x.PIN == pin && x.Password == password);
            return emp == null ? No(401, "The PIN or the password is wrong.") : Results.Ok(emp);
        });
        g.MapGet("UploadEmployee/{employeeID:int}/{password}", (HttpContext c, int employeeID, string password) =>
        {
            var emp = Emp(c, employeeID);
            if (emp == null) return NotHere();
            if (string.IsNullOrWhiteSpace(password)) return No(400, "The new password is empty.");
            emp.Password = password;
            emp.ChangePassword = false;
            return Results.Ok();
        });
        g.MapGet("ServerTime/{employeeID:int}", (HttpContext c, int employeeID) => Emp(c, employeeID) == null ? NotHere() : Results.Ok(new { DateTime = DateTime.Now }));

        // Punches.
        g.MapPost("RegisterAttendanceV2", (HttpContext c, Punch p) =>
        {
            if (Emp(c, p.EmployeeID) == null) return NotHere();
            if (p.EventDateTime == null) return No(400, "The punch has no date and time.");
            if (string.IsNullOrWhiteSpace(p.SyncGUID)) return No(400, "The punch has no syncGUID.");
            p.CompanyID = db.Company.CompanyID;
            p.BaseDate = p.BaseDate == default ? p.EventDateTime.Value.Date : p.BaseDate.Date;
            p.ApproveStatusID = p.ApproveStatusID == Pending ? Pending : Automatic;
            p.SyncDate = DateTime.Now;
            var i = db.Punches.FindIndex(x => x.SyncGUID == p.SyncGUID);
            if (i < 0) { p.AttendanceRegisterID = db.NextId(); db.Punches.Add(p); }
            else { p.AttendanceRegisterID = db.Punches[i].AttendanceRegisterID; db.Punches[i] = p; }
            return Results.Ok();
        });
        g.MapPost("UploadAttendanceImage/{employeeID:int}", async (HttpContext c, int employeeID) =>
        {
            if (Emp(c, employeeID) == null) return NotHere();
            var f = c.Request.HasFormContentType ? (await c.Request.ReadFormAsync()).Files["file"] : null;
            if (f == null || f.Length == 0) return No(400, "The picture is missing.");
            using var m = new MemoryStream();
            await f.CopyToAsync(m);
            db.Pictures[(employeeID, Path.GetFileNameWithoutExtension(f.FileName))] = m.ToArray();
            return Results.Ok();
        });
        g.MapPost("FaceAuthenticationV3", async (HttpContext c) =>
        {
            if (!db.Equipments.First(x => x.EquipmentID == S(c).EquipmentID).AllowFacial)
                return Results.Ok(new { EmployeeID = 0, Message = "Facial recognition is not enabled on this device." });
            var f = c.Request.HasFormContentType ? (await c.Request.ReadFormAsync()).Files["file"] : null;
            if (f == null || f.Length == 0) return No(400, "The picture is missing.");
            using var m = new MemoryStream();
            await f.CopyToAsync(m);
            var hash = SHA256.HashData(m.ToArray());
            var ids = db.EmployeesOf(S(c)).Select(e => e.EmployeeID).ToHashSet();
            var face = db.Faces.FirstOrDefault(x => ids.Contains(x.EmployeeID) && x.Hash.AsSpan().SequenceEqual(hash));
            var emp = face == null ? null : db.Employees.First(e => e.EmployeeID == face.EmployeeID);
            return Results.Ok(emp == null ? new { EmployeeID = 0, Message = "No enrolled face matches this picture." } : new { emp.EmployeeID, Message = $"Recognised {emp.FullName}." });
        });
        g.MapGet("ListAllAttendances/{employeeID:int}/{baseDate}", (HttpContext c, int employeeID, DateTime baseDate) =>
            Emp(c, employeeID) == null ? NotHere() : Results.Ok(Counted(employeeID).Where(p => p.BaseDate == baseDate.Date).OrderBy(p => p.EventDateTime).ToList()));
        g.MapGet("Attendances", (HttpContext c, int employeeID, int days) =>
            Emp(c, employeeID) == null ? NotHere() : Results.Ok(db.Punches.Where(p => p.EmployeeID == employeeID && p.BaseDate >= DateTime.Today.AddDays(-days))
                .OrderBy(p => p.BaseDate).ThenBy(p => p.EventDateTime ?? p.DateDiscarded).ToList()));
        g.MapPost("DiscardAttendance", (HttpContext c, DiscardIn d) =>
        {
            var p = db.Punches.FirstOrDefault(x => x.AttendanceRegisterID == d.AttendanceRegisterID && x.EmployeeID == d.EmployeeID);
            if (p == null || Emp(c, p.EmployeeID) == null) return No(404, "This punch does not exist.");
            if (p.ApproveStatusID == Pending) db.Punches.Remove(p);
            else if (p.ApproveStatusID == Automatic)
            {
                (p.Kept, p.EventDateTime, p.DateDiscarded, p.ApproveStatusID) = (p.EventDateTime, null, DateTime.Now, Discarded);
                p.WorkerReason = d.WorkerReason;
            }
            else return No(409, "Only a pending or automatic punch can be discarded.");
            return Results.Ok();
        });
        g.MapGet("UndoDiscardAttendance", (HttpContext c, int attendanceRegisterID, int auditemployeeID) =>
        {
            var p = db.Punches.FirstOrDefault(x => x.AttendanceRegisterID == attendanceRegisterID);
            if (p == null || Emp(c, p.EmployeeID) == null) return No(404, "This punch does not exist.");
            if (p.ApproveStatusID != Discarded) return No(409, "This punch is not discarded.");
            (p.EventDateTime, p.Kept, p.DateDiscarded, p.ApproveStatusID) = (p.Kept, null, null, Automatic);
            return Results.Ok();
        });

        // Schedule and overtime.
        g.MapGet("GetRuleDays", (HttpContext c, int employeeID, int days) =>
            Emp(c, employeeID) == null ? NotHere() : Results.Ok(Enumerable.Range(0, Math.Max(days, 0))
                .Select(i => Rule(employeeID, DateTime.Today.AddDays(i - 1))).Where(r => r != null).Select((r, i) => r with { ID = i + 1 }).ToList()));
        g.MapGet("GetLastOvertime/{employeeID:int}", (HttpContext c, int employeeID) =>
        {
            if (Emp(c, employeeID) == null) return NotHere();
            var last = Counted(employeeID).GroupBy(p => p.BaseDate)
                .Where(d => !db.Overtimes.Any(o => o.EmployeeID == employeeID && o.BaseDate.Date == d.Key))
                .Select(d => (Day: d.Key, Over: Math.Round(Worked(d) - Regular(employeeID, d.Key), 4))).Where(x => x.Over > 0)
                .OrderBy(x => x.Day).LastOrDefault();
            return Results.Ok(new { BaseDate = last.Over > 0 ? last.Day : (DateTime?)null, OverTime = last.Over });
        });
        g.MapPost("CreateOvertimeRequisition", (HttpContext c, Overtime o) =>
        {
            if (Emp(c, o.EmployeeID) == null) return NotHere();
            if (db.Overtimes.Any(x => x.EmployeeID == o.EmployeeID && x.BaseDate.Date == o.BaseDate.Date)) return No(409, "That day already has an overtime requisition.");
            o.BaseDate = o.BaseDate.Date;
            db.Overtimes.Add(o);
            return Results.Ok();
        });

        // Time cards and wage items.
        object CardView(Card k)
        {
            var e = db.Employees.First(x => x.EmployeeID == k.EmployeeID);
            var to = k.From.AddMonths(1).AddDays(-1);
            var days = Days(k.From, to).ToList();
            var worked = Counted(e.EmployeeID).Where(p => p.BaseDate >= k.From && p.BaseDate <= to).GroupBy(p => p.BaseDate).ToList();
            int status = k.SignedAt != null ? 3 : to < DateTime.Today && worked.Count > 0 ? 2 : 0;
            return new
            {
                db.Company.EmployerName, db.Company.VAT, e.EmployeeID, e.FullName, e.JobTitle, e.EmployeeNumber, PayrollRuleTitle = Rule(e.EmployeeID, k.From)?.PayrollRuleTitle,
                PayrollAttendanceID = k.ID, FromDate = k.From, ToDate = to, ProcessDate = DateTime.Now,
                RegularDays = days.Count(d => Regular(e.EmployeeID, d) > 0), RegularHours = days.Sum(d => Regular(e.EmployeeID, d)),
                AttendedDays = worked.Count, WorkedHours = Math.Round(worked.Sum(Worked), 4),
                AbsentDays = days.Count(d => d < DateTime.Today && Regular(e.EmployeeID, d) > 0 && worked.All(w => w.Key != d)),
                EmployeeSignatureStatusID = status, EmployeeSignatureStatus = status switch { 3 => "Signed", 2 => "Pending", _ => "Open" },
                EmployeeSignatureDate = k.SignedAt ?? default, PayrollApprovalStatusID = 0,
                WageItems = db.WageItems.Where(w => w.EmployeeID == e.EmployeeID && w.BaseDate >= k.From && w.BaseDate <= to).ToList()
            };
        }
        g.MapGet("TimeCards", (HttpContext c, int employeeID, DateTime fromdate, DateTime todate) =>
        {
            if (Emp(c, employeeID) == null) return NotHere();
            var cards = new List<object>();
            for (var m = new DateTime(fromdate.Year, fromdate.Month, 1); m <= todate; m = m.AddMonths(1))
            {
                var k = db.Cards.FirstOrDefault(x => x.EmployeeID == employeeID && x.From == m);
                if (k == null) db.Cards.Add(k = new Card { ID = db.NextId(), EmployeeID = employeeID, From = m });
                cards.Add(CardView(k));
            }
            return Results.Ok(cards);
        });
        g.MapGet("TimeCardItems", (HttpContext c, int payrollAttendanceID) =>
        {
            var k = db.Cards.FirstOrDefault(x => x.ID == payrollAttendanceID);
            if (k == null || Emp(c, k.EmployeeID) == null) return No(404, "This time card does not exist.");
            var items = Days(k.From, k.From.AddMonths(1).AddDays(-1)).Select(d =>
            {
                var day = Counted(k.EmployeeID).Where(p => p.BaseDate == d).OrderBy(p => p.EventDateTime).ToList();
                var item = new Dictionary<string, object>
                {
                    ["payrollAttendanceItemID"] = k.ID * 100 + d.Day, ["payrollAttendanceID"] = k.ID, ["companyID"] = db.Company.CompanyID,
                    ["employeeID"] = k.EmployeeID, ["baseDate"] = d, ["regularHours"] = Regular(k.EmployeeID, d), ["workedHours"] = Worked(day),
                    ["payrollRuleDayID"] = Rule(k.EmployeeID, d)?.PayrollRuleDayID ?? 0, ["alertHasOdd"] = day.Count % 2,
                    ["alertPendingApproval"] = day.Count(p => p.ApproveStatusID == Pending)
                };
                for (int i = 0; i < 30; i++)
                {
                    var slot = JsonNamingPolicy.CamelCase.ConvertName($"{(i % 2 == 0 ? "IN" : "OUT")}{i / 2 + 1}");
                    item[slot] = i < day.Count ? day[i].EventDateTime.Value : default;
                    item[slot + "Manual"] = i < day.Count && day[i].ApproveStatusID != Automatic;
                }
                return item;
            }).ToList();
            return Results.Ok(items);
        });
        g.MapGet("WageItens", (HttpContext c, int employeeID, DateTime fromdate, DateTime todate) =>
            Emp(c, employeeID) == null ? NotHere() : Results.Ok(db.WageItems.Where(w => w.EmployeeID == employeeID && w.BaseDate >= fromdate.Date && w.BaseDate < todate.Date.AddDays(1)).ToList()));
        g.MapPost("SignTimeCard", (HttpContext c, SignTimeCard s) =>
        {
            var k = db.Cards.FirstOrDefault(x => x.ID == s.PayrollAttendanceID && x.EmployeeID == s.EmployeeID);
            if (k == null || Emp(c, k.EmployeeID) == null) return No(404, "This time card does not exist.");
            if (k.SignedAt != null) return No(409, "This time card is already signed.");
            if (k.From.AddMonths(1) > DateTime.Today) return No(409, "This time card is still open and cannot be signed yet.");
            (k.SignedAt, k.Signature) = (DateTime.Now, s);
            return Results.Ok();
        });

        // Comp time.
        g.MapGet("CompTime/{employeeID:int}", (HttpContext c, int employeeID) =>
        {
            if (Emp(c, employeeID) == null) return NotHere();
            var ct = db.CompTimes.FirstOrDefault(x => x.EmployeeID == employeeID);
            var balance = ct == null ? 0 : db.CompTimeEvents.Where(x => x.EmployeeID == employeeID && x.BaseDate >= ct.StartDate).Sum(x => x.CompTime);
            return Results.Ok(new { CompTimeID = ct?.CompTimeID ?? 0, db.Company.CompanyID, EmployeeID = employeeID, StartDate = ct?.StartDate ?? default, Balance = (double)balance, HasCompTime = ct != null });
        });
        g.MapGet("CompTimeEvents", (HttpContext c, int employeeID, DateTime startdate) =>
        {
            if (Emp(c, employeeID) == null) return NotHere();
            decimal run = 0;
            return Results.Ok(db.CompTimeEvents.Where(x => x.EmployeeID == employeeID && x.BaseDate >= startdate.Date).OrderBy(x => x.BaseDate).ThenBy(x => x.CompTimeEventID)
                .Select(x => x with { CompanyID = db.Company.CompanyID, Balance = run += x.CompTime }).ToList());
        });

        // Locales and allowances.
        g.MapGet("Locales", () => db.Locales);
        g.MapGet("GetAllowanceTypes", () => db.AllowanceTypes);
        g.MapGet("GetAllowances", (HttpContext c, int employeeID, DateTime baseDate) =>
            Emp(c, employeeID) == null ? NotHere() : Results.Ok(db.Allowances.Where(a => a.EmployeeID == employeeID && a.BaseDate == baseDate.Date).ToList()));
        g.MapPost("AddAllowanceRequest", async (HttpContext c) =>
        {
            if (!c.Request.HasFormContentType) return No(400, "The allowance request must be sent as a form.");
            var f = await c.Request.ReadFormAsync();
            if (Emp(c, int.TryParse(f["EmployeeID"], out var emp) ? emp : 0) == null) return NotHere();
            var t = db.AllowanceTypes.FirstOrDefault(x => int.TryParse(f["AllowanceTypeID"], out var id) && x.AllowanceTypeID == id);
            if (t == null) return No(400, "This allowance type does not exist.");
            if (!DateTimeOffset.TryParse(f["BaseDate"], CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var day)) return No(400, "The allowance request has no date.");
            var file = f.Files["file"];
            if (t.AttachmentMandatory && (file == null || file.Length == 0)) return No(400, $"{t.AllowanceType} needs an attached document.");
            using var m = new MemoryStream();
            if (file != null) await file.CopyToAsync(m);
            db.Allowances.Add(new Allowance
            {
                AllowanceRequestID = db.NextId(), EmployeeID = emp, BaseDate = day.LocalDateTime.Date, CreatedDate = DateTime.Now,
                ApproveStatusID = Pending, ApproveStatus = "Pending", AllowanceTypeID = t.AllowanceTypeID, AllowanceType = t.AllowanceType,
                AllowanceNotes = f["AllowanceNotes"], ICD = f["ICD"], AllowanceColor = t.Color, Icon = t.Icon,
                FileName = file?.FileName, Extension = file == null ? null : Path.GetExtension(file.FileName), ContentType = file?.ContentType, Size = m.Length, File = m.ToArray()
            });
            return Results.Ok();
        });
        g.MapDelete("DeleteAllowanceRequest/{allowanceRequestID:long}", (HttpContext c, long allowanceRequestID) =>
        {
            var a = db.Allowances.FirstOrDefault(x => x.AllowanceRequestID == allowanceRequestID);
            if (a == null || Emp(c, a.EmployeeID) == null) return No(404, "This allowance request does not exist.");
            if (a.ApproveStatusID != Pending) return No(409, "Only a pending allowance request can be deleted.");
            db.Allowances.Remove(a);
            return Results.Ok();
        });

        // Activities and log book.
        g.MapGet("ListActivities", (HttpContext c) =>
        {
            var ids = db.EmployeesOf(S(c)).Select(e => e.EmployeeID).ToHashSet();
            return db.Activities.Where(a => ids.Contains(a.EmployeeID)).Select(a => a with
            {
                ActualHours = Math.Round(a.ActualHours + db.ActivityLogs.Where(l => l.ActivityID == a.ActivityID && l.EndTime != null).Sum(l => (l.EndTime.Value - l.StartTime).TotalHours), 4)
            }).ToList();
        });
        g.MapPost("UploadActivityLog", (HttpContext c, ActivityLog l) =>
        {
            if (Emp(c, l.EmployeeID) == null) return NotHere();
            if (!db.Activities.Any(a => a.ActivityID == l.ActivityID)) return No(400, "This activity does not exist.");
            var old = string.IsNullOrEmpty(l.SyncGUID) ? null : db.ActivityLogs.FirstOrDefault(x => x.SyncGUID == l.SyncGUID);
            l.ActivityLogID = old?.ActivityLogID ?? db.NextId();
            l.SyncDate = DateTime.Now;
            if (old != null) db.ActivityLogs.Remove(old);
            db.ActivityLogs.Add(l);
            return Results.Ok();
        });
        g.MapGet("GetLogBook", (HttpContext c, int employeeID, DateTime baseDate) =>
            Emp(c, employeeID) == null ? NotHere() : Results.Ok(db.LogBooks.FirstOrDefault(x => x.EmployeeID == employeeID && x.BaseDate == baseDate.Date)
                ?? new LogBookEntry { CompanyID = db.Company.CompanyID, EmployeeID = employeeID, BaseDate = baseDate.Date }));
        g.MapPost("PostLogBook", (HttpContext c, LogBookEntry l) =>
        {
            if (Emp(c, l.EmployeeID) == null) return NotHere();
            var old = db.LogBooks.FirstOrDefault(x => x.EmployeeID == l.EmployeeID && x.BaseDate == l.BaseDate.Date);
            if (old != null) db.LogBooks.Remove(old);
            (l.AttendanceRegisterLogBookID, l.CompanyID, l.BaseDate) = (old?.AttendanceRegisterLogBookID ?? db.NextId(), db.Company.CompanyID, l.BaseDate.Date);
            db.LogBooks.Add(l);
            return Results.Ok();
        });
    }
}
