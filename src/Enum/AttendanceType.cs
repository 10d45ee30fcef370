/*
 * Marks an attendance as an entry or an exit.
 */
namespace MiriRo.Enum;

public enum AttendanceType
{
    In,
    Out
}
