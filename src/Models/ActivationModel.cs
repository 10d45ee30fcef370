/*
 * Carries one equipment activation: its identity, token and permission flags, plus HasError and
 * Error so that a failed activation can travel in the same object.
 */
namespace MiriRo.Models
{
    public class ActivationModel
    {
        /// <summary>
        /// EquipmentID is the SQLite key and is not auto-incremented, so callers supply it, and
        /// each equipment maps to at most one row.
        /// </summary>
        [SQLite.PrimaryKey]
        public int EquipmentID { get; set; }

        public string CompanyName { get; set; }

        public string SerialNumber { get; set; }

        public string Token { get; set; }

        public string EquipmentName { get; set; }

        public bool AllowFacial { get; set; }

        public bool AllowPIN { get; set; }

        public bool AllowNoGPS { get; set; }

        public bool AllowNoAutomaticTime { get; set; }

        public bool BlockNotInVirtualFence { get; set; }

        public bool ShowConfig { get; set; }

        public bool LightKiosk { get; set; }

        public int? TimezoneOffset { get; set; }

        public string? AppCode1 { get; set; }

        public string? AppCode2 { get; set; }

        public bool HasError { get; set; }
        public string Error { get; set; }
    }
}
