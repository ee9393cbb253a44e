/*
 * One row of a twelve-month money table with a name, a balance flag and a total summed on each
 * read; SetValue lets a caller fill the months by number. As an export source it supplies a
 * translated export name and reads its own properties by path, while the list-string hook returns
 * an empty string.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Export;
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.ViewModels
{
    public class ControllingLiquidityViewModel : IExportable
    {
        public string Name { get; set; }
        public bool IsBalance { get; set; }

        public decimal January { get; set; }
        public decimal February { get; set; }
        public decimal March { get; set; }
        public decimal April { get; set; }
        public decimal May { get; set; }
        public decimal June { get; set; }
        public decimal July { get; set; }
        public decimal August { get; set; }
        public decimal September { get; set; }
        public decimal October { get; set; }
        public decimal November { get; set; }
        public decimal December { get; set; }
        /// <summary>
        /// Summed on every read and never stored. Example: January 100, March -40 and all other
        /// months 0 give 60.
        /// </summary>
        public decimal Total => January + February + March + April + May + June + July + August + September + October + November + December;

        /// <summary>
        /// Month is 1-based: 1 sets January and 12 sets December. Any other number, 0 or 13 alike,
        /// throws ArgumentOutOfRangeException and no month changes.
        /// </summary>
        public void SetValue(int Month, decimal value)
        {
            switch (Month)
            {
                case 1:
                    this.January = value;
                    break;

                case 2:
                    this.February = value;
                    break;

                case 3:
                    this.March = value;
                    break;

                case 4:
                    this.April = value;
                    break;

                case 5:
                    this.May = value;
                    break;

                case 6:
                    this.June = value;
                    break;

                case 7:
                    this.July = value;
                    break;

                case 8:
                    this.August = value;
                    break;

                case 9:
                    this.September = value;
                    break;

                case 10:
                    this.October = value;
                    break;

                case 11:
                    this.November = value;
                    break;

                case 12:
                    this.December = value;
                    break;

                default:
                    throw new ArgumentOutOfRangeException("month", "Month darf nur zwischen 1 und 12 liegen.");
            }
        }

        /// <summary>
        /// Looked up afresh on each read from the current data collection's configuration.
        /// </summary>
        public string ExportName => DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ControllingLiquidityViewModel");

        /// <summary>
        /// Failures of the path lookup are logged and then rethrown with their original stack trace
        /// by the bare throw.
        /// </summary>
        public object GetProperty(string key)
        {
            try
            {
                return this.GetPropertyByPath(key);
            }
            catch (Exception ex)
            {
                ex.Log();
                throw;
            }
        }

        /// <summary>
        /// Ignores both arguments and returns an empty string for every key.
        /// </summary>
        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            return string.Empty;
        }
    }
}
