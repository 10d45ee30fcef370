/*
 * Asks the platform IGlobal implementation, through DependencyService, whether automatic time is
 * on, and answers true if that lookup or call throws.
 */
#pragma warning disable CA1416

namespace MiriRo.Helpers;

public class GlobalHelper : Interfaces.IGlobal
{
    public bool AutoTime()
    {
        try
        {
            return DependencyService.Get<Interfaces.IGlobal>().AutoTime();
        }
        catch
        {
            return true;
        }
    }
}
