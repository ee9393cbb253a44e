/*
 * Storable per-language text record of a planning position, linked by hashcode to its position and
 * to a translation collection. It carries a name and three info texts, each next to a formatted
 * counterpart, plus a formatted text without a plain partner. All properties are marked for
 * storage and written through SetPropertyField. Nothing here keeps a plain value and its formatted
 * counterpart in step.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    ///     Texte einer Position in einer Planung, je Sprache, gespeichert in "positiontexts".
    /// </summary>
    [StorableClass(TableName = "positiontexts")]
    public class PositionText : StorableBase, IObjectTranslation
    {
        private string _ownerHashcode;
        /// <summary>
        ///     Hashcode der Planungsposition.
        /// </summary>
        [StorableProperty]
        public string OwnerHashcode
        {
            get => _ownerHashcode;
            set => SetPropertyField(ref _ownerHashcode, value);
        }

        /// <summary>
        /// Plain hashcode link to the translation collection, with no object form in this class.
        /// </summary>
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
            get => _name;
            set => SetPropertyField(ref _name, value);
        }

        /// <summary>
        /// Setting Name leaves FormattedName as it is, and the reverse, so each pair is written
        /// separately.
        /// </summary>
        private string _formattedName;
        [StorableProperty]
        public string FormattedName
        {
            get => _formattedName;
            set => SetPropertyField(ref _formattedName, value);
        }

        private string _info;
        [StorableProperty]
        public string Info
        {
            get => _info;
            set => SetPropertyField(ref _info, value);
        }

        private string _formattedInfo;
        [StorableProperty]
        public string FormattedInfo
        {
            get => _formattedInfo;
            set => SetPropertyField(ref _formattedInfo, value);
        }

        /// <summary>
        /// Info, Info2 and Info3 are three independent text slots; none falls back to another when
        /// empty.
        /// </summary>
        private string _info2;
        [StorableProperty]
        public string Info2
        {
            get => _info2;
            set => SetPropertyField(ref _info2, value);
        }

        private string _formattedInfo2;
        [StorableProperty]
        public string FormattedInfo2
        {
            get => _formattedInfo2;
            set => SetPropertyField(ref _formattedInfo2, value);
        }

        private string _info3;
        [StorableProperty]
        public string Info3
        {
            get => _info3;
            set => SetPropertyField(ref _info3, value);
        }

        private string _formattedInfo3;
        [StorableProperty]
        public string FormattedInfo3
        {
            get => _formattedInfo3;
            set => SetPropertyField(ref _formattedInfo3, value);
        }

        private string _formattedText;
        [StorableProperty]
        public string FormattedText
        {
            get => _formattedText;
            set => SetPropertyField(ref _formattedText, value);
        }
    }
}
