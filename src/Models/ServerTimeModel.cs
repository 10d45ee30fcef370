/*
 * Wraps a single DateTime value in a property that is also named DateTime.
 */
namespace MiriRo.Models
{
    public class ServerTimeModel
    {
        public DateTime DateTime { get; set; }
    }
}
