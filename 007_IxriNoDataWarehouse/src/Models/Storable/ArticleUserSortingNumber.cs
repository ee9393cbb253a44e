/*
 * Records a sorting number for one article as seen by one person user, naming both by hashcode
 * strings under the table articleusersortingnumbers.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass (TableName = "articleusersortingnumbers")]
    public class ArticleUserSortingNumber : StorableBase
    {
        private string _personUserHashcode;
        [StorableProperty()]
        public string PersonUserHashcode
        {
            get => _personUserHashcode;
            set => SetPropertyField(ref _personUserHashcode, value);
        }

        private string _articleHashcode;
        [StorableProperty()]
        public string ArticleHashcode
        {
            get => _articleHashcode;
            set => SetPropertyField(ref _articleHashcode, value);
        }

        /// <summary>
        /// Nullable int, so a row can exist with no number set, which is distinct from 0.
        /// </summary>
        private int? _sortingNumber;
        [StorableProperty()]
        public int? SortingNumber
        {
            get => _sortingNumber;
            set => SetPropertyField(ref _sortingNumber, value);
        }
    }
}
