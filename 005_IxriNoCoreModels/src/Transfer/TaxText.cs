/*
 * Storable text record in table taxtexts holding a name and a description, tied to an owner and a
 * translation collection by hashcode strings. Each setter passes through SetPropertyField, so
 * edits become dirty flags and raise PropertyChanged.
 */
using IxriNo.Core.Models.Transfer.Storable;
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.Core.Models.Transfer
{
    [StorableClass(TableName = "taxtexts")]
    public class TaxText : TransferStorableBase
    {
        /// <summary>
        /// Refers to the owning record by its hashcode, not by an object reference.
        /// </summary>
        private string _ownerHashcode;
        [StorableProperty]
        public string OwnerHashcode
        {
            get { return _ownerHashcode; }
            set { SetPropertyField(ref _ownerHashcode, value); }
        }

        private string _translationCollectionHashcode;
        [StorableProperty]
        public string TranslationCollectionHashcode
        {
            get { return _translationCollectionHashcode; }
            set { SetPropertyField(ref _translationCollectionHashcode, value); }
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
