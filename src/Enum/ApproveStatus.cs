/*
 * Approval states from None through Reviewed, numbered zero to seven.
 */
namespace MiriRo.Enum;

public enum ApproveStatus
{
    None = 0,
    Automatic = 1,
    Pending = 2,
    Approved = 3,
    Reproved = 4,
    Waived = 5,
    Discarded = 6,
    Reviewed = 7
}
