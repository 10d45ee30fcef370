namespace MiriRo.Messages;

/// <summary>
/// Messenger payload asking the screen on show to open a popup with this title and content.
/// </summary>
public class ShowPopupMessage
{
    public ShowPopupMessage(string title, string content)
    {
        Title = title;
        Content = content;
    }

    public string Title { get; }

    public string Content { get; }
}
