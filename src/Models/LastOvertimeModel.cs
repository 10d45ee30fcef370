/*
 * Pairs an optional base date with an overtime amount.
 */
namespace MiriRo.Models
{
    public class LastOvertimeModel
    {
        public DateTime? BaseDate { get; set; }

        public double OverTime { get; set; }
    }
}
