namespace MiriRo.Models;
/// <summary>
/// The event record information of the visit
/// </summary>
public class EventModel
{
    /// <summary>
    /// The date and time of the beginning of the visit at some location
    /// </summary>
    public DateTime EventDateTime { get; set; }
}
