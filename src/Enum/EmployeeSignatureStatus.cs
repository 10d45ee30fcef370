namespace MiriRo.Enum;

/// <summary>
/// GetPendingSign compares against the number 2, so keep Pending equal to 2.
/// </summary>
public enum EmployeeSignatureStatus
{
    WaintingApproval = 0,
    DontNeed = 1,
    Pending = 2,
    Signed = 3,
    Absent = 4,
}
