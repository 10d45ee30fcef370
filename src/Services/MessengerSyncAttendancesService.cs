/*
 * Messenger message carrying only the bool execute flag given at construction.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace MiriRo.Services;

public class MessengerSyncAttendancesService : ValueChangedMessage<bool>
{
    public MessengerSyncAttendancesService(bool execute) : base(execute)
    {
    }
}
