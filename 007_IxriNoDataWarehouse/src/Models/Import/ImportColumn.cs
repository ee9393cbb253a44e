/*
 * Maps a source column, by position and header text, to the importable property it fills.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Import
{
    public class ImportColumn
    {
        public int Index { get; set; }
        public string Column {get; set;}
        public ImportableProperty TargetImportableProperty { get; set; }
    }
}
