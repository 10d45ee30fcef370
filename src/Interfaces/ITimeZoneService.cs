/*
 * Declares one contract, GetTimeZone, which implementers answer with a string.
 */
namespace MiriRo.Interfaces
{
    public interface ITimeZoneService
    {
        string GetTimeZone();
    }
}
