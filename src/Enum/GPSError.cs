/*
 * GPS error kinds numbered zero to six, None first, OtherException last.
 */
namespace MiriRo.Enum;

public enum GPSError
{
    None = 0,
    FeatureNotSupportedException = 1,
    FeatureNotEnabledException = 2,
    PermissionException = 3,
    AccuracyNotAchieved = 4,
    FakeGPS = 5,
    OtherException = 6
}
