/*
 * Describes one registered equipment with its codes and activation date. It shares AllowFacial,
 * AllowPIN, AllowNoGPS, AllowNoAutomaticTime and BlockNotInVirtualFence with ActivationModel and
 * adds FromBrowser, AllowBarcode and Active.
 */
namespace MiriRo.Models
{
    public class EquipmentModel
    {
        public int EquipmentID { get; set; }

        public string? EquipmentName { get; set; }

        public string? EquipmentDetails { get; set; }

        public string? AppCode1 { get; set; }

        public string? AppCode2 { get; set; }

        public string? SerialNumber { get; set; }

        public DateTime ActivationDate { get; set; }

        public bool FromBrowser { get; set; }

        public bool AllowFacial { get; set; }

        public bool AllowPIN { get; set; }

        public bool AllowBarcode { get; set; }

        public bool AllowNoGPS { get; set; }

        public bool AllowNoAutomaticTime { get; set; }

        public bool Active { get; set; }

        /// <summary>
        /// EmployeeID is a long here, while the other models use int.
        /// </summary>
        public long EmployeeID { get; set; }

        public int? TimezoneOffset { get; set; }

        public bool BlockNotInVirtualFence { get; set; }
    }
}
