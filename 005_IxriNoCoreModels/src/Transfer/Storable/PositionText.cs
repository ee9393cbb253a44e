/*
 * Defines one stored text variant of a position, with name, formatted name and three info fields,
 * in the positiontexts table. OwnerHashcode is the column on which Position.Translations joins
 * these rows to their position. Every stored member is written through SetPropertyField.
 */
using IxriNo.Core.Models.Enum;
using IxriNo.Core.Storing.Attributes;
using Newtonsoft.Json;

namespace IxriNo.Core.Models.Transfer.Storable
{
    /// <summary>
    ///     Texte, angepasst eine Position in einer Planung
    /// </summary>
    [StorableClass(TableName = "positiontexts")]
    public class PositionText : TransferStorableBase
    {
        private string _ownerHashcode;
        private string _translationCollectionHashcode;

        private string _name;
        private string _formattedName;
        private string _info;
        private string _info2;
        private string _info3;

        /// <summary>
        ///     Hashcode der Planungsposition.
        /// </summary>
        [StorableProperty]
        public string OwnerHashcode
        {
            get { return _ownerHashcode; }
            // This value must match the owning position's hashcode for the text to be picked up by
            // Position.Translations, which joins on this column.
            set { SetPropertyField(ref _ownerHashcode, value); }
        }

        [StorableProperty]
        public string TranslationCollectionHashcode
        {
            get { return _translationCollectionHashcode; }
            set { SetPropertyField(ref _translationCollectionHashcode, value); }
        }

        [StorableProperty]
        public string Name
        {
            get { return _name; }
            set { SetPropertyField(ref _name, value); }
        }

        [StorableProperty]
        public string FormattedName
        {
            get { return _formattedName; }
            set { SetPropertyField(ref _formattedName, value); }
        }

        [StorableProperty]
        public string Info
        {
            get { return _info; }
            set { SetPropertyField(ref _info, value); }
        }

        [StorableProperty]
        public string Info2
        {
            get { return _info2; }
            set { SetPropertyField(ref _info2, value); }
        }

        [StorableProperty]
        public string Info3
        {
            get { return _info3; }
            set { SetPropertyField(ref _info3, value); }
        }
    }
}
