/*
 * Holds one work-unit row: an article summary and instance, a serial, install states by key, and
 * installation property values.
 */
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;

namespace CyraRex.Resources
{
    public class WorkUnitUserControlEntry
    {
        public Dictionary<string, Boolean> InstalledStatus { get; set; }
        public ArticleSummary ArticleSummary { get; set; }
        public ArticleInstance ArticleInstance { get; set; }
        /// <summary>
        /// Values starts as an empty list, while InstalledStatus has no initializer and stays null
        /// until it is set.
        /// </summary>
        public List<InstallationPropertyPositionValue> Values { get; set; } = new List<InstallationPropertyPositionValue>();


        public Serial Serial { get; set; }

        /// <summary>
        /// Prefers Serial's number, then the article instance's; if both are null, it returns an
        /// empty string.
        /// </summary>
        public String SerialNumber
        {
            get { return Serial != null ? Serial.SerialNumber : (ArticleInstance != null ? ArticleInstance.SerialNumber : string.Empty); }
        }
    }
}
