/*
 * Models an article serial number stored in articleserials, where deletion is a flag column rather
 * than removal of the row. Summary is stored through its ArticleHashcode column, and the status
 * booleans and Process are persisted. WarehouseStoragePlace, IsDelivered, OfferedQuantity and
 * ReservedQuantity carry no storable attribute, so they live only in memory. CommentColumn gives a
 * single-line view of Comment, and GetSerialsString joins a list of serials into one display
 * string.
 */
using IxriNo.Core.Storing.Attributes;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "articleserials", DeletedFlag = "Deleted")]
    public class Serial : TransferStorableBase
    {
        private ArticleSummary _summary;
        [StorableProperty(ColumnOverrideName = "ArticleHashcode")]
        public ArticleSummary Summary
        {
            get { return _summary; }
            set { SetPropertyField(ref _summary, value); }
        }

        /// <summary>
        /// Not used on web server
        /// </summary>
        public WarehouseStoragePlace WarehouseStoragePlace { get; set; }

        private string _serialNumber;
        [StorableProperty]
        public string SerialNumber
        {
            get { return _serialNumber; }
            set { SetPropertyField(ref _serialNumber, value); }
        }

        /// <summary>
        /// Not used on web server
        /// </summary>
        public bool IsDelivered { get; set; }

        /// <summary>
        /// Not used on web server
        /// </summary>
        public int OfferedQuantity { get; set; }
        /// <summary>
        /// ReservedQuantity has no StorableProperty attribute, so like the properties above it is
        /// not written to the table.
        /// </summary>
        public int ReservedQuantity { get; set; }

        private string _comment;
        [StorableProperty]
        public string Comment
        {
            get { return _comment; }
            set { SetPropertyField(ref _comment, value); }
        }

        /// <summary>
        /// Use this for mobile stock, removes "\r\n" since they wrap lines
        /// </summary>
        public string CommentColumn
        {
            get
            {
                // Reads Comment on every access and caches nothing, so a change to Comment shows
                // up at the next read.
                return GetClearedString(Comment);
            }
        }

        /// <summary>Clears the string of '\r\n'. All '\r\n' are non desired the point where the
        /// technician has previously entered a comment.</summary>
        private string GetClearedString(string input)
        {
            // Null and empty input are returned unchanged, so CommentColumn yields null when
            // Comment is null.
            if (!string.IsNullOrEmpty(input))
            {
                // Only the exact pair CR LF is replaced, each pair by one space: "a\r\nb" becomes
                // "a b". A lone "\n" or "\r" stays in the text.
                return input.Replace("\r\n", " ");
            }
            return input;
        }

        private Process _process;
        /// <summary>
        /// If any Process is set here, we cannot edit the serial anymore
        /// </summary>
        [StorableProperty]
        public Process Process
        {
            get { return _process; }
            set { SetPropertyField(ref _process, value); }
        }

        private string _warehouseStoragePlaceHashcode;
        [StorableProperty]
        public string WarehouseStoragePlaceHashcode
        {
            get { return _warehouseStoragePlaceHashcode; }
            set { SetPropertyField(ref _warehouseStoragePlaceHashcode, value); }
        }

        private bool _isReserved;
        [StorableProperty]
        public bool IsReserved
        {
            get { return _isReserved; }
            set { SetPropertyField(ref _isReserved, value); }
        }

        private bool _isBilled;
        /// <summary>
        /// The billed state is kept in the IsSold column.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "IsSold")]
        public bool IsBilled
        {
            get { return _isBilled; }
            set { SetPropertyField(ref _isBilled, value); }
        }

        private bool _isArchived;
        [StorableProperty]
        public bool IsArchived
        {
            get { return _isArchived; }
            set { SetPropertyField(ref _isArchived, value); }
        }

        private bool _isBroken;
        [StorableProperty]
        public bool IsBroken
        {
            get { return _isBroken; }
            set { SetPropertyField(ref _isBroken, value); }
        }

        /// <summary>
        /// Exposes the base IsDeleted under the Deleted column, which the class attribute also
        /// names as its DeletedFlag. Reads and writes go to the base value.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "Deleted")]
        public bool IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }

        public override string ToString()
        {
            // Returns null when SerialNumber has not been set.
            return SerialNumber;
        }

        public static string GetSerialsString(List<Serial> serials)
        {
            StringBuilder serialsString = new StringBuilder();
            // Distinct runs first, using the type's equality, and then null entries are dropped.
            // The rest are sorted by SerialNumber with the default string comparer. An empty list,
            // or one holding only nulls, gives an empty string.
            List<Serial> orderedSerials = serials.Distinct().Where(s => s != null).OrderBy(s => s.SerialNumber).ToList();
            for (int i = 0; i < orderedSerials.Count; i++)
            {
                serialsString.Append(orderedSerials[i].SerialNumber);
                // A separator follows every entry except the last: serials "B", "A", "C" yield "A,
                // B, C".
                if (orderedSerials.Count > (i + 1))
                {
                    serialsString.Append(", ");
                }
            }
            return serialsString.ToString();
        }
    }
}
