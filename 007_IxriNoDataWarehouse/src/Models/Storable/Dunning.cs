/*
 * Storable dunning definition in the dunning table. It holds a name, an InvoiceReminderType, a
 * processing charge, a base rate and a linked ArticleSummary. Each property reads its backing
 * field and writes through SetPropertyField. Cloning and display by name follow the same pattern
 * as the other storable definitions.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller.Generic;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "dunning")]
    public class Dunning : Generator.StorableBase, ICloneable<Dunning>
    {
        #region Fields

        private string _name;

        public Enum.InvoiceReminderType _invoiceReminderType;

        public decimal _processingCharge;

        public decimal _baseRate;

        public ArticleSummary _articleSummary;

        #endregion Fields

        #region Properties

        [StorableProperty]
        public string Name
        {
            get { return _name; }
            set { SetPropertyField(ref _name, value, "Name"); }
        }

        /// <summary>
        /// The reminder type is stored in a column explicitly named InvoiceReminderType.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "InvoiceReminderType")]
        public Enum.InvoiceReminderType InvoiceReminderType
        {
            get { return _invoiceReminderType; }
            set { SetPropertyField(ref _invoiceReminderType, value, "InvoiceReminderType"); }
        }

        [StorableProperty]
        public decimal ProcessingCharge
        {
            get { return _processingCharge; }
            set { SetPropertyField(ref _processingCharge, value, "ProcessingCharge"); }
        }

        [StorableProperty]
        public decimal BaseRate
        {
            get { return _baseRate; }
            set { SetPropertyField(ref _baseRate, value, "BaseRate"); }
        }

        /// <summary>
        /// Held only as an object: unlike the hashcode-and-object pairs in ArticleReference, there
        /// is no separate hashcode property here.
        /// </summary>
        [StorableProperty]
        public ArticleSummary ArticleSummary
        {
            get { return _articleSummary; }
            set { SetPropertyField(ref _articleSummary, value, "ArticleSummary"); }
        }

        #endregion Properties
        /// <summary>
        /// The ref parameter is passed on by value, so GenericCloneController can fill that
        /// instance but cannot replace the caller's reference.
        /// </summary>
        public void Clone(ref Dunning clonedObject)
        {
            GenericCloneController.Clone(this, clonedObject);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
