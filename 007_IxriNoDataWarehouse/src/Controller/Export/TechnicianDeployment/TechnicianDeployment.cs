/*
 * Holds one crew member's deployment: supplier, commission, process, production type, crew names,
 * function, start and end times, hours, rate, tax rate, and net and gross totals. Every member is
 * a plain auto-property, so the formatted time strings, hours and totals are stored as given and
 * never recomputed from the times or rate.
 */
namespace IxriNo.DataWarehouse.Controller.Export.TechnicianDeployment
{
    internal class TechnicianDeployment
    {
        public string Supplier { get; set; }

        public string SupplierNumber { get; set; }

        public string Deployment { get; set; }
        public string Commission { get; set; }
        public string Variation { get; set; }
        public string ProcessIdentifier { get; set; }
        public string ExternalProjectNumber { get; set; }
        public string ProductionType { get; set; }
        public string CrewFirstName { get; set; }
        public string CrewLastName { get; set; }
        public string CrewName { get; set; }
        public string Function { get; set; }
        public System.DateTime StartTime { get; set; }
        public string StartTimeFormatted { get; set; }
        public System.DateTime EndTime { get; set; }
        public string EndTimeFormatted { get; set; }
        /// <summary>
        /// Hours is a double, but Rate and the totals are decimal, so multiplying hours by rate
        /// needs an explicit conversion.
        /// </summary>
        public double Hours { get; set; }
        public decimal Rate { get; set; }

        public decimal TotalNet { get; set; }

        public decimal TaxRate { get; set; }
        public decimal TotalGross { get; set; }
    }
}
