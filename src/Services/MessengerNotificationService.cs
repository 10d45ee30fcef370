/*
 * Wraps a MessengerModel as a value-changed message for the CommunityToolkit messenger.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using MiriRo.Models;

namespace MiriRo.Services;

public class MessengerNotificationService : ValueChangedMessage<MessengerModel>
{
    public MessengerNotificationService(MessengerModel message) : base(message)
    {
    }
}
