/*
 * Defines a storable record for the termstexts table with the same shape as the tax text record,
 * except that it holds a Text body instead of a Description. It implements IObjectTranslation, and
 * each StorableProperty setter hands its backing field by ref to SetPropertyField from
 * StorableBase.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "termstexts")]
    public class TermsText : StorableBase, IObjectTranslation
    {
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

        /// <summary>
        /// Backing field for Text, a plain string with no length or format rule in this class.
        /// </summary>
        private string _text;
        [StorableProperty]
        public string Text
        {
            get { return _text; }
            set { SetPropertyField(ref _text, value); }
        }
    }
}
