/*
 * Declares one contract, AutoTime, which implementers answer with a boolean.
 */
namespace MiriRo.Interfaces
{
    public interface IGlobal
    {
        bool AutoTime();
    }
}
