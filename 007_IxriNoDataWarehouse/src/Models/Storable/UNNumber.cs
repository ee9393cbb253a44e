/*
 * Defines a stored UN number record: a number plus description text. Two formatted views are
 * provided: a colon-separated export row and a space-separated display string. Clone copies both
 * values, and CloneAndSave makes a copy, hands it to StoringProcessor and adds it to the shared
 * DataCollection.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
    using Core.Storing;
    using Core.Storing.Attributes;
    using IxriNo.DataWarehouse.Controller;

    [StorableClass(TableName = "unnumbers")]
    public class UNNumber : StorableBase, ICloneable<UNNumber>
    {
        private string _number;
        private string _description;

        [StorableProperty]
        public string Number
        {
            get { return _number; }
            set { SetPropertyField(ref _number, value); }
        }

        [StorableProperty]
        public string DescriptionText
        {
            get { return _description; }
            set { SetPropertyField(ref _description, value); }
        }

        /// <summary>
        /// Number and description text formatted as one export row.
        /// </summary>
        public string DescriptionExportRow
        {
            get
            {
                // Reads the backing fields directly. With number "123" and text "Sample" this
                // gives "123: Sample", and a null part becomes empty text.
                return string.Format("{0}: {1}", _number, _description);
            }
        }

        /// <summary>
        /// Only Number and DescriptionText are copied, so identity fields such as Hashcode stay as
        /// they are on the target.
        /// </summary>
        public void Clone(ref UNNumber cloned)
        {
            cloned.Number = this.Number;
            cloned.DescriptionText = this.DescriptionText;
        }

        /// <summary>
        /// The copy is flagged as loaded, unchanged and not yet stored before
        /// StoringProcessor.HandleStorable runs. It is then added to the in-memory UNNumbers list.
        /// </summary>
        public void CloneAndSave(string newOwnerHashcode)
        {
            var c = new UNNumber();
            Clone(ref c);
            c.IsLoaded = true;
            c.HasChanged = false;
            c.IsStored = false;
            StoringProcessor.HandleStorable(c);
            DataCollection.CurrentInstance.UNNumbers.Add(c);
        }

        /// <summary>
        /// Joins with a space, unlike the colon in DescriptionExportRow, giving "123 Sample" for
        /// the example above.
        /// </summary>
        public override string ToString()
        {
            return Number + " " + DescriptionText;
        }

        
    }
}
