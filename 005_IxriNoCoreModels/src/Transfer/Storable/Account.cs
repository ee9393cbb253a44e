/*
 * Storable account in table accounts with number, name, tax and last booking date. Its created,
 * changed and deleted members hide the base ones to map them to columns DateCreated, DateChanged
 * and Deleted, matching the class flags. Accounts sort and display by the text "Name (Number)".
 */
using System;
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "accounts", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class Account : TransferStorableBase, IComparable
    {
        private string _sourceHashcode;
        public string SourceHashcode
        {
            get { return _sourceHashcode; }
            set { SetPropertyField(ref _sourceHashcode, value); }
        }
        private string _number;
        [StorableProperty]
        public string Number
        {
            get { return _number; }
            set { SetPropertyField(ref _number, value); }
        }
        private string _name;
        [StorableProperty]
        public string Name
        {
            get { return _name; }
            set { SetPropertyField(ref _name, value); }
        }
        [StorableProperty]
        public Tax Tax { get; set; }

        private DateTime? _lastBookingDate;
        [StorableProperty]
        public DateTime? LastBookingDate
        {
            get { return _lastBookingDate; }
            set { SetPropertyField(ref _lastBookingDate, value); }
        }

        /// <summary>
        /// Same value as the base member; only the stored column name differs.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get { return base.Created; }
            set { base.Created = value; }
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get { return base.Changed; }
            set { base.Changed = value; }
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }

        /// <summary>
        /// Copies only Number, Name and LastBookingDate into the given account through its setters,
        /// so they become dirty there; Tax and SourceHashcode are not copied.
        /// </summary>
        public void Clone(ref Account clonedAccount)
        {
            clonedAccount.Number = Number;
            clonedAccount.Name = Name;
            clonedAccount.LastBookingDate = LastBookingDate;
        }
        public int CompareTo(object obj)
        {
            // Compares display strings: "Bank (1200)" sorts before "Cash (1000)" because names
            // come first; a null obj gives a positive result.
            return string.Compare(ToString(), obj?.ToString());
        }

        public override string ToString()
        {
            return $"{Name} ({Number})";
        }
    }
}
