/*
 * Defines a storable record for the textblocktexts table that holds a subject, a plain Text and a
 * formatted variant, plus the owner and translation collection hash code strings, and implements
 * IObjectTranslation. Every StorableProperty setter passes its backing field by ref to
 * SetPropertyField from StorableBase.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "textblocktexts")]
    public class TextBlockText : StorableBase, IObjectTranslation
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
        /// <summary>
        /// TextFormatted and Text are independent fields: nothing here derives one from the other,
        /// so setting one leaves the other unchanged.
        /// </summary>
        private string _textFormatted;
        /// <summary>
        /// ColumnOverrideName stores this property under the column Document rather than under its
        /// own name.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "Document")]
        public string TextFormatted
        {
            get { return _textFormatted; }
            set { SetPropertyField(ref _textFormatted, value); }
        }

        private string _subject;
        [StorableProperty]
        public string Subject
        {
            get { return _subject; }
            set { SetPropertyField(ref _subject, value); }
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
