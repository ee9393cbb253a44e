/*
 * Pairs a process with one of its payments as an exportable table row.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;

using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models
{
    public class ProcessPaymentTableEntry : IExportable
    {
        public Process Process { get; set; }
        public ProcessPayment Payment { get; set; }

        public string ExportName
        {
            get { throw new NotImplementedException(); }
        }

        public object GetProperty(string key)
        {
            // Resolves the key through GetPropertyByPath without a try/catch, so errors reach the
            // caller unlogged.
            return this.GetPropertyByPath(key);
        }

        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            throw new NotImplementedException();
        }
    }
}
