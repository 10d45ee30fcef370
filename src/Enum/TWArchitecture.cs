/*
 * Five TWArchitecture values, None at zero through Imported at four.
 */
namespace MiriRo.Enum
{
    public enum TWArchitecture
    {
        None = 0,
        Web = 1,
        Mobile = 2,
        REP_Device = 3,
        Imported = 4
    }
}
