/*
 * Carries a title, a message and a refresh flag; both strings start empty.
 */
namespace MiriRo.Models
{
    public class MessengerModel
    {
        public bool DoRefresh { get; set; }

        public string Title { get; set; } = string.Empty;

        public string Message { get; set; } = string.Empty;
    }
}
