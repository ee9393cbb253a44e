/*
 * One exportable row of the open payments list: a document identifier with its open claim amount,
 * reminder type, date, due date and person. GetProperty renders these as text per column key, and
 * the title comes from the OpenPayment translation.
 */
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;

using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models
{
    public class ProcessOpenPaymentHelper : IExportable
    {
        public string Identifier { get; set; }
        public decimal OpenClaims { get; set; }
        public string OpenClaimsColumn
        {
            // Formats the open claim with two decimals and the current culture's group separators,
            // so 980 becomes 980.00 under en-US.
            get { return OpenClaims.ToString("N2"); }
        }
        public string InvoiceReminderType { get; set; }

        public DateTime? Date { get; set; }

        public DateTime? InvoiceDueDate { get; set; }

        public string ExportName
        {
            get { return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("OpenPayment"); }
        }

        public object GetProperty(string key)
        {
            object result = null;
            try
            {
                // A null Identifier or a missing Date or InvoiceDueDate skips its branch, so that
                // key ends with a null result and an empty string.
                if (string.Compare(key, "Identifier") == 0 && Identifier != null)
                {
                    result = Identifier;
                }
                else if (string.Compare(key, "OpenClaims") == 0)
                {
                    result = OpenClaimsColumn;
                }
                else if (string.Compare(key, "Date") == 0 && Date.HasValue)
                {
                    // Both dates use the configured short date format.
                    result = (Date.HasValue ?
                        Date.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.ShortDateFormat) :
                    string.Empty);
                }
                else if (string.Compare(key, "InvoiceDueDate") == 0 && InvoiceDueDate.HasValue)
                {
                    result = (InvoiceDueDate.HasValue ?
                        InvoiceDueDate.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.ShortDateFormat) :
                    string.Empty);
                }
                else if (string.Compare(key, "InvoiceReminderType") == 0)
                {
                    result = InvoiceReminderType;
                }
                else if (string.Compare(key, "Person.Name") == 0)
                {
                    // The Person keys read from Person, which must be set for them; a failure is
                    // logged below and rethrown.
                    result = Person.Name;
                }
                else if (string.Compare(key, "Person.CustomerNumber") == 0)
                {
                    result = Person.CustomerNumber;
                }

                // Null values and unknown keys become an empty string.
                if (result == null)
                {
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                // Logs the exception with the requested key to the configured log path before
                // rethrowing it unchanged.
                new Controller.ExceptionLog(ex.ToString() + " " + key, DataCollection.CurrentInstance.Configuration.LogPath, this);
                throw;
            }

            return result;
        }

        public Person Person
        {
            get;
            set;
        }

        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            throw new NotImplementedException();
        }
    }
}
