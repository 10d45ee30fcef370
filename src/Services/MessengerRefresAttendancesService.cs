/*
 * Messenger message whose only payload is the bool passed as execute.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace MiriRo.Services;

public class MessengerRefresAttendancesService : ValueChangedMessage<bool>
{
    public MessengerRefresAttendancesService(bool execute): base(execute)
    {
    }
}
