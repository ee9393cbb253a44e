/*
 * Exception type for import failures, with a parameterless constructor and one taking a message.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Import
{
    public class ImportException : Exception
    {
        public ImportException() : base()
        {
        }

        public ImportException(string message) : base(message)
        {
            
        }
    }
}
