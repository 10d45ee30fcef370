/*
 * Carries one allowance request for an employee: its dates, type, approval state and an optional
 * attached file held as a stream, Base64 text and blob reference, plus display-only icon and
 * layout data.
 */
using Microsoft.Maui.Controls;
using SQLite;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Serialization;
using MiriRo.Enum;

namespace MiriRo.Models
{
    public class AllowanceRequestModel
    {
        public DateTime BaseDate { get; set; }

        public DateTime CreatedDate { get; set; }

        public int EmployeeID { get; set; }

        public string? ApproveStatus { get; set; }

        /// <summary>
        /// Approval appears both as text in ApproveStatus and as this enum, and nothing in this
        /// class keeps the two in step.
        /// </summary>
        public ApproveStatus ApproveStatusID { get; set; }

        public string? ApprovedBy { get; set; }

        public DateTime? ApprovedDate { get; set; }

        public string? ApproverNotes { get; set; }

        public DateTime ReviewedDate { get; set; }

        public string ReviewedBy { get; set; }

        public string AllowanceType { get; set; }

        public string AllowanceNotes { get; set; }

        public int AllowanceTypeID { get; set; }

        public string? ICD { get; set; }

        public long AllowanceRequestID { get; set; }

        public string? AllowanceColor { get; set; }

        /// <summary>
        /// null! only silences the nullable warning, so these file fields stay null until they are
        /// assigned.
        /// </summary>
        public Stream Stream { get; set; } = null!;

        public string Base64Stream { get; set; } = null!;

        public long Size { get; set; }

        public string BlobReference { get; set; } = null!;

        public string FileName { get; set; } = null!;

        public string? Extension { get; set; }

        public string? ContentType { get; set; }

        public string? Icon { get; set; }

        /// <summary>
        /// This JsonIgnore is the System.Text.Json attribute, so Newtonsoft.Json does not honour
        /// it; SQLite's Ignore keeps the property out of table columns.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public Dictionary<string, string> IconColor { get; set; }

        [JsonIgnore]
        [Ignore]
        public StackOrientation StackOrientation { get; set; } = StackOrientation.Horizontal;
    }
}
