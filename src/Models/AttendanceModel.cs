/*
 * Represents one attendance event, stored by sqlite-net in the Attendances table, with its
 * location, address, sync state and app build details. The address fields use the same
 * JsonProperty keys as AddressModel, so one JSON address payload can fill either type.
 */
using Newtonsoft.Json;
using SQLite;

namespace MiriRo.Models
{
    [Table("Attendances")]
    public class AttendanceModel
    {
        /// <summary>
        /// SQLite assigns AttendanceID on insert; AttendanceRegisterID is a separate field and is
        /// not generated here.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public int AttendanceID { get; set; }

        public int AttendanceRegisterID { get; set; }

        public int CompanyID { get; set; }

        public int EmployeeID { get; set; }

        public int ApproveStatusID { get; set; }

        public DateTime BaseDate { get; set; }

        public bool Offline { get; set; }

        /// <summary>
        /// EventDateTime and DateDiscarded are nullable, so an unset time reads as null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? EventDateTime { get; set; }

        public DateTime? DateDiscarded { get; set; }

        /// <summary>
        /// sqlite-net declares this column as varchar(100), but SQLite itself does not enforce that
        /// length; ManagerReason has no limit declared.
        /// </summary>
        [MaxLength(100)]
        public string? WorkerReason { get; set; }

        public string? ManagerReason { get; set; }

        public DateTime? SyncDate { get; set; }

        public double? Latitude { get; set; }

        public double? Longitude { get; set; }

        public double Accuracy { get; set; }

        public string SyncGUID { get; set; }

        [JsonProperty("freeformAddress")]
        public string CompleteAddress { get; set; }

        [JsonProperty("extendedPostalCode")]
        public string PostalCode { get; set; }

        [JsonProperty("streetName")]
        public string StreetName { get; set; }

        [JsonProperty("streetNumber")]
        public string StreetNumber { get; set; }

        [JsonProperty("municipality")]
        public string City { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("countryCodeISO3")]
        public string CountryCode { get; set; }

        [JsonProperty("countrySubdivision")]
        public string State { get; set; }

        /// <summary>
        /// TimeZone starts empty and AppVersion starts at "1.0.0", so even unset instances carry
        /// non-null text in both.
        /// </summary>
        public string TimeZone { get; set; } = "";

        public string AppVersion { get; set; } = "1.0.0";

        public Enum.TWArchitecture TWArchitectureID { get; set; }

        public int MainVersion { get; set; }

        public Enum.TWAuthentication TWAuthenticationID { get; set; }

        public string Compilation { get; set; }
    }
}
