/*
 * Stores a link between two article summaries in the "articlealternatives" table, with a flag for
 * whether the link runs both ways. Each side is held twice: as an ArticleSummary object and as a
 * hashcode string. Only the hashcode strings and IsBidirectional carry StorableProperty
 * attributes, so the link is persisted through the hashcodes. Setting either summary object
 * rewrites its hashcode, but setting a hashcode alone leaves the object field as it was.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "articlealternatives")]
    public class ArticleAlternative : StorableBase
    {
        #region Properties
        private string _sourceArticleSummaryHashcode;

        [StorableProperty()]
        public string SourceArticleSummaryHashcode
        {
            get => _sourceArticleSummaryHashcode;
            set
            {
                SetPropertyField(ref _sourceArticleSummaryHashcode, value);
                
            }
        }

        private ArticleSummary _sourceArticleSummary;
        public ArticleSummary SourceArticleSummary
        {
            get => _sourceArticleSummary;
            set
            {
                // The field is assigned before the hashcode setter runs, so the stored column
                // follows the object. A null summary gives a null hashcode through the
                // null-conditional.
                _sourceArticleSummary = value;
                SourceArticleSummaryHashcode = _sourceArticleSummary?.Hashcode;
              
            }
        }

        private string _targetArticleSummaryHashcode;

        [StorableProperty()]
        public string TargetArticleSummaryHashcode
        {
            get => _targetArticleSummaryHashcode;
            set
            {
                SetPropertyField(ref _targetArticleSummaryHashcode, value);
                
            }
        }

        private bool _isBidirectional;

        [StorableProperty]
        public bool IsBidirectional
        {
            get => _isBidirectional;
            set
            {
                SetPropertyField(ref _isBidirectional, value);
            }
        }


        /// <summary>
        /// Not storable. Like SourceArticleSummary, it only feeds TargetArticleSummaryHashcode.
        /// </summary>
        private ArticleSummary _targetArticleSummary;
        public ArticleSummary TargetArticleSummary
        {
            get => _targetArticleSummary;
            set
            {
                _targetArticleSummary = value;
                TargetArticleSummaryHashcode = _targetArticleSummary?.Hashcode;

            }
        }
        #endregion Properties
    }
}
