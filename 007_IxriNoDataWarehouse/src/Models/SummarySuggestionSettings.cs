using System;

namespace IxriNo.DataWarehouse.Models
{
    /// <summary>
    /// Which fields of an article the position suggestions search and show. Kept in the user's
    /// configuration; until the user chooses, every field is offered.
    /// </summary>
    [Serializable]
    public class SummarySuggestionSettings
    {
        public bool Name { get; set; } = true;
        public bool Barcode { get; set; } = true;
        public bool Scancode { get; set; } = true;
        public bool Identifier { get; set; } = true;
        public bool Shortname { get; set; } = true;
        public bool Manufacturer { get; set; } = true;
        public bool ManufacturerName { get; set; } = true;
        public bool Addition { get; set; } = true;
        public bool Addition2 { get; set; } = true;
        public bool Addition3 { get; set; } = true;
        public bool Details { get; set; } = true;
        public bool Info { get; set; } = true;
        public bool Info2 { get; set; } = true;
        public bool Info3 { get; set; } = true;
        public bool SortingNumber { get; set; } = true;
    }
}
