/*
 * Defines a storable record for the taxtexts table that carries a name and a description alongside
 * owner and translation collection hash code strings, and implements IObjectTranslation. Each
 * property is marked StorableProperty, and every setter passes its backing field by ref to
 * SetPropertyField from StorableBase instead of assigning the field directly.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "taxtexts")]
    public class TaxText : StorableBase, IObjectTranslation
    {
        /// <summary>
        /// Backing field for OwnerHashcode; only the setter below writes it, through
        /// SetPropertyField.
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
