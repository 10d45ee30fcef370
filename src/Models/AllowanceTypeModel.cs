/*
 * Describes one allowance type: whether it needs an attachment, spans several days or shows ICD,
 * and how it is drawn.
 */
using System.Collections.Generic;
using SQLite;

namespace MiriRo.Models
{
    public class AllowanceTypeModel
    {
        public int AllowanceTypeID { get; set; }

        public string? AllowanceType { get; set; }

        public bool AttachmentMandatory { get; set; }

        public bool AllowMultipleDays { get; set; }

        public bool ShowICD { get; set; }

        public string? Icon { get; set; }

        public string? Color { get; set; }

        public string? BackgroundColor { get; set; }

        /// <summary>
        /// Kept out of SQLite columns but not out of JSON, and null until it is set.
        /// </summary>
        [Ignore]
        public Dictionary<string, string> IconMap { get; set; }
    }
}
