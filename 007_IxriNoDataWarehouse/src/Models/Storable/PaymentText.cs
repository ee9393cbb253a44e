/*
 * Storable translation record for a payment: a hashcode link to the owning payment, another to the
 * translation collection, and the translated name and description, each written through
 * SetPropertyField and marked for storage.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Translated name and description of a payment, stored in the "paymenttexts" table and linked to
    /// its payment and translation set by hashcode.
    /// </summary>
    [StorableClass(TableName = "paymenttexts")]
    public class PaymentText : StorableBase, IObjectTranslation
    {
        /// <summary>
        /// Plain string link with no object form here; nothing in this class checks that the
        /// hashcode points to an existing payment.
        /// </summary>
        private string _ownerHashcode;
        [StorableProperty]
        public string OwnerHashcode
        {
            get => _ownerHashcode;
            set => SetPropertyField(ref _ownerHashcode, value);
        }

        private string _translationCollectionHashcode;
        [StorableProperty]
        public string TranslationCollectionHashcode
        {
            get => _translationCollectionHashcode;
            set => SetPropertyField(ref _translationCollectionHashcode, value);
        }

        private string _name;
        [StorableProperty]
        public string Name
        {
            get { return _name; }
            set { SetPropertyField(ref _name, value); }
        }

        private string _description;
        [StorableProperty]
        public string Description
        {
            get { return _description; }
            set { SetPropertyField(ref _description, value); }
        }
    }
}
