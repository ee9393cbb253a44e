using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Windows.Media;

namespace IxriNo.DataWarehouse.Models
{
    /// <summary>
    /// One schedule entry for a person, vehicle or article on a given day.
    /// </summary>
    public class EmploymentData
    {
        private bool _dummyB;
        /// <summary>
        /// This must be set before any time string is read, or those getters throw
        /// NullReferenceException.
        /// </summary>
        public static Configuration Configuration { get; set; }

        public EmploymentData()
        {
            // New entries start marked as empty until data is filled in.
            HasData = false;
        }

        public ArticleInstance Article { get; set; }

        public Person Person { get; set; }

        public Transport Transport { get; set; }

        public bool HasData { get; set; }

        public Process Process { get; set; }

        public DateTime StartTime { get; set; }

        /// <summary>
        /// Only the time part is formatted, so entries with the year-1 date from the sample week
        /// print correctly.
        /// </summary>
        public string StartTimeString => StartTime.ToString(Configuration.DateFormat.TimeFormat);

        public DateTime EndTime { get; set; }

        public string EndTimeString => EndTime.ToString(Configuration.DateFormat.TimeFormat);

        public string TimespanString
        {
            get
            {
                var s = string.Empty;
                s = $"{StartTime.ToString(Configuration.DateFormat.TimeFormat)} - {EndTime.ToString(Configuration.DateFormat.TimeFormat)}";
                return s;
            }
        }

        /// <summary>
        /// Reads pass straight through to the shared Configuration; writes are thrown away, so
        /// these properties cannot change any setting.
        /// </summary>
        public Brush Background { get; set; }

        /// <summary>
        /// Dummyvariable, damit die Properties der Configclass angezeigt werden
        /// </summary>
        public bool EmploymentShowProductionType { get => Configuration.EmploymentShowProductionType; set => _dummyB = value; }


        /// <summary>
        /// Dummyvariable, damit die Properties der Configclass angezeigt werden
        /// </summary>
        public bool EmploymentShowIdentifier { get => Configuration.EmploymentShowIdentifier; set => _dummyB = value; }

        /// <summary>
        /// Dummyvariable, damit die Properties der Configclass angezeigt werden
        /// </summary>
        public bool EmploymentShowName { get => Configuration.EmploymentShowName; set => _dummyB = value; }

        /// <summary>
        /// Dummyvariable, damit die Properties der Configclass angezeigt werden
        /// </summary>
        public bool EmploymentShowName2 { get => Configuration.EmploymentShowName2; set => _dummyB = value; }

        /// <summary>
        /// Dummyvariable, damit die Properties der Configclass angezeigt werden
        /// </summary>
        public bool EmploymentShowProject { get => Configuration.EmploymentShowProject; set => _dummyB = value; }

        /// <summary>
        /// Dummyvariable, damit die Properties der Configclass angezeigt werden
        /// </summary>
        public bool EmploymentShowTimespan { get => Configuration.EmploymentShowTimespan; set => _dummyB = value; }
    }
}
