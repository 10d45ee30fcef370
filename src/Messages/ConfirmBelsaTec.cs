using CommunityToolkit.Mvvm.Messaging.Messages;

namespace MiriRo.Messages;

/// <summary>
/// Messenger payload with the employee's answer to the facial confirmation popup.
/// </summary>
public class ConfirmBelsaTec : ValueChangedMessage<bool>
{
    public ConfirmBelsaTec(bool accepted) : base(accepted)
    {
    }

    public bool Accepted => Value;
}
