/*
 * Holds one translated set of texts for an article summary, stored in the articlesummarytexts
 * table. Every property keeps a private field and writes it through the inherited SetPropertyField
 * helper. A row is linked to its owner through OwnerHashcode, the column that
 * ArticleSummary.Translations names on both sides of its list mapping. Unlike ArticleSummary, the
 * class attribute sets no deleted, changed or created flag.
 */
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "articlesummarytexts")]
    public class ArticleSummaryText : TransferStorableBase
    {
        private string _ownerHashcode;
        private string _translationCollectionHashcode;
        private string _name;
        private string _formattedName;
        private string _info;
        private string _info2;
        private string _info3;
        private string _shortname;

        /// <summary>
        /// Gets or sets the owner hashcode.
        /// </summary>
        /// <value>
        /// The owner hashcode.
        /// </value>
        [StorableProperty]
        public string OwnerHashcode
        {
            // Has to carry the owning summary's hashcode for the row to match the OwnerHashcode
            // join of ArticleSummary.Translations; it is a plain string, not a reference to the
            // owner object.
            get
            {
                return this._ownerHashcode;
            }

            set
            {
                this.SetPropertyField(ref this._ownerHashcode, value, nameof(this.OwnerHashcode));
            }
        }

        /// <summary>
        /// Gets or sets the translation collection hashcode.
        /// </summary>
        /// <value>
        /// The translation collection hashcode.
        /// </value>
        [StorableProperty]
        public string TranslationCollectionHashcode
        {
            // Stored as a plain text column alongside OwnerHashcode; no list mapping in
            // ArticleSummary joins on it.
            get
            {
                return this._translationCollectionHashcode;
            }

            set
            {
                this.SetPropertyField(ref this._translationCollectionHashcode, value, nameof(this.TranslationCollectionHashcode));
            }
        }

        [StorableProperty]
        public string Name
        {
            get
            {
                return this._name;
            }

            set
            {
                this.SetPropertyField(ref this._name, value, nameof(this.Name));
            }
        }

        /// <summary>
        /// Stored independently of Name; no property here derives one from the other.
        /// </summary>
        [StorableProperty]
        public string FormattedName
        {
            get
            {
                return this._formattedName;
            }

            set
            {
                this.SetPropertyField(ref this._formattedName, value, nameof(this.FormattedName));
            }
        }

        [StorableProperty]
        public string Info
        {
            get
            {
                return this._info;
            }

            set
            {
                this.SetPropertyField(ref this._info, value, nameof(this.Info));
            }
        }

        [StorableProperty]
        public string Info2
        {
            get
            {
                return this._info2;
            }

            set
            {
                this.SetPropertyField(ref this._info2, value, nameof(this.Info2));
            }
        }

        [StorableProperty]
        public string Info3
        {
            get
            {
                return this._info3;
            }

            set
            {
                this.SetPropertyField(ref this._info3, value, nameof(this.Info3));
            }
        }

        [StorableProperty]
        public string Shortname
        {
            get
            {
                return this._shortname;
            }

            set
            {
                this.SetPropertyField(ref this._shortname, value, nameof(this.Shortname));
            }
        }
    }
}
