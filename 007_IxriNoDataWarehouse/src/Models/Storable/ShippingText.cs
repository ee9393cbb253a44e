/*
 * Holds a shipping's translated name and text in four stored string properties. Each setter writes
 * its private field only through StorableBase's SetPropertyField and never assigns it directly.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Translated name and text of a shipping, stored in the "shippingtexts" table and linked to
    /// its shipping and translation set by hashcode.
    /// </summary>
    [StorableClass(TableName = "shippingtexts")]
    public class ShippingText : StorableBase, IObjectTranslation
    {
        /// <summary>
        /// No property here checks its value, so null or empty hashcodes and texts are stored as
        /// given.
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

        /// <summary>
        /// Name and Text hold the translated content; their block-bodied accessors behave the same
        /// as the expression-bodied ones above.
        /// </summary>
        private string _name;
        [StorableProperty]
        public string Name
        {
            get { return _name; }
            set { SetPropertyField(ref _name, value); }
        }

        private string _text;
        [StorableProperty]
        public string Text
        {
            get { return _text; }
            set { SetPropertyField(ref _text, value); }
        }
    }
}
