/*
 * Holds per-client values for one article summary: it ties an ArticleSummary and a Client together
 * and carries that client's own formatted name, barcode, three info/formatted-info pairs, general
 * price, maximum discount and a hide flag. Each property keeps a private backing field and writes
 * through the base class's SetPropertyField. The StorableClass attribute names the table
 * articlesummaryclientoverrides.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "articlesummaryclientoverrides")]
    public class ArticleSummaryClientOverride : StorableBaseNamed
    {
        /// <summary>
        /// The summary and client are held as object references, not as hashcode strings like
        /// ArticleUserSortingNumber uses.
        /// </summary>
        private ArticleSummary _articleSummary;
        [StorableProperty()]
        public ArticleSummary ArticleSummary
        {
            get => _articleSummary;
            set => SetPropertyField(ref _articleSummary, value);
        }

        private Client _client;
        [StorableProperty()] 
        public Client Client
        {
            get => _client;
            set => SetPropertyField(ref _client, value); 
        }

        /// <summary>
        /// Every setter in the class goes through SetPropertyField instead of assigning the field,
        /// so writing a backing field directly would bypass whatever that base method does.
        /// </summary>
        private string _formattedName;
        [StorableProperty()]
        public string FormattedName
        {
            get => _formattedName;
            set => SetPropertyField(ref _formattedName, value);
        }

        private string _barcode;
        [StorableProperty()]
        public string Barcode
        {
            get => _barcode;
            set => SetPropertyField(ref _barcode, value);
        }

        private string _info;
        [StorableProperty()]
        public string Info
        {
            get { return _info; }
            set { SetPropertyField(ref _info, value); }
        }

        private string _formattedInfo;
        [StorableProperty()]
        public string FormattedInfo
        {
            get { return _formattedInfo; }
            set { SetPropertyField(ref _formattedInfo, value); }
        }

        private string _info2;
        [StorableProperty()]
        public string Info2
        {
            get { return _info2; }
            set { SetPropertyField(ref _info2, value); }
        }

        private string _formattedInfo2;
        [StorableProperty()]
        public string FormattedInfo2
        {
            get { return _formattedInfo2; }
            set { SetPropertyField(ref _formattedInfo2, value); }
        }

        private string _info3;
        [StorableProperty()]
        public string Info3
        {
            get { return _info3; }
            set { SetPropertyField(ref _info3, value); }
        }

        private string _formattedInfo3;
        [StorableProperty()]
        public string FormattedInfo3
        {
            get { return _formattedInfo3; }
            set { SetPropertyField(ref _formattedInfo3, value); }
        }

        /// <summary>
        /// Nullable, so an override can leave the price unset (null), which is distinct from an
        /// explicit 0.00.
        /// </summary>
        private decimal? _price1GeneralPrice;
        [StorableProperty()]
        public decimal? Price1GeneralPrice
        {
            get { return _price1GeneralPrice; }
            set { SetPropertyField(ref _price1GeneralPrice, value); }
        }

        /// <summary>
        /// Also nullable here, whereas ClientArticleGroup keeps its MaximumDiscount as a plain
        /// decimal, where unset reads as 0.
        /// </summary>
        private decimal? _maximumDiscount;
        [StorableProperty()]
        public decimal? MaximumDiscount
        {
            get { return _maximumDiscount; }
            set { SetPropertyField(ref _maximumDiscount, value); }
        }

        /// <summary>
        /// Plain bool, so a new override starts with Hide false until it is set.
        /// </summary>
        private bool _hide;
        [StorableProperty()]
        public bool Hide
        {
            get => _hide;
            set => SetPropertyField(ref _hide, value);
        }
    }
}
