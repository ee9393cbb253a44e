/*
 * Pairs an export name with a function that renders an item of type T as a string; only the
 * constructor sets either.
 */
using System;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class Mapping<T>
    {
        public string ExportName { get; private set; }
        public Func<T, string> ExportValue { get; private set; }

        public Mapping(string exportName, Func<T, string> exportValue)
        {
            ExportName = exportName;
            ExportValue = exportValue;
        }
    }
}
