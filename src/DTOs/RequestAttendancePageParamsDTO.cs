/*
 * Bundle of attendance request reasons, an optional in-or-out type and attendances, held in
 * observable collections so a bound view sees changes.
 */
using System.Collections.ObjectModel;
using MiriRo.Enum;
using MiriRo.Models;

namespace MiriRo.DTOs;

public class RequestAttendancePageParamsDTO
{
    public ObservableCollection<AttendanceRequestReasonModel> Reasons { get; set; }
    public AttendanceType? Type { get; set; }
    public ObservableCollection<AttendanceModel> Attendances { get; set; }
}
