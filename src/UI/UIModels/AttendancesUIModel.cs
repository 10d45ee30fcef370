/*
 * Plain holder for one clock-in and clock-out pair, with display texts and worked hours.
 */
namespace MiriRo.UI.UIModels
{
    public class AttendancesUIModel
    {
        public DateTime TimeIn { get; set; }
        public DateTime TimeOut { get; set; }
        public string TextIn { get; set; }
        public string TextOut { get; set; }
        public string TextWorkedHours { get; set; }
    }
}
