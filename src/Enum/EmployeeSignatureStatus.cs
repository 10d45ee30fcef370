namespace MiriRo.Enum;

/// <summary>
/// GetPendingSign finds the card to sign by Pending, which is 2.
/// </summary>
public enum EmployeeSignatureStatus
{
    WaintingApproval = 0,
    DontNeed = 1,
    Pending = 2,
    Signed = 3,
    Absent = 4,
}
