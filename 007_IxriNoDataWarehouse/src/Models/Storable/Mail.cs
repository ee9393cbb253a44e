/*
 * Storable mail message in the mails table. It holds its account, UIDL, receipt date, subject,
 * body, To/From/Cc addresses, read and HTML flags and an oversize flag. All stored properties
 * write through SetPropertyField, but only IsRead also raises PropertyChanged, so listeners hear
 * only about read-state changes. Processes is not stored; it is fetched from the current data
 * collection by this mail's Hashcode.
 */
using IxriNo.Core.Storing.Attributes;
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "mails")]
    public class Mail : Generator.StorableBase, System.ComponentModel.INotifyPropertyChanged
    {
        #region Fields
        public MailAccount _mailAccount;

        private string _uidl;

        private DateTime _dateReceived;

        private string _subject;

        private bool _isRead;

        private bool _isHtml;

        private string _body;

        private string _to;

        private string _from;

        private string _cc;
        private bool _isOverSize;


        #endregion Fields

        #region Properties
        [StorableProperty]
        public MailAccount MailAccount
        {
            get { return _mailAccount; }
            set { SetPropertyField(ref _mailAccount, value, "MailAccount"); }
        }

        [StorableProperty]
        public string Uidl
        {
            get { return _uidl; }
            set { SetPropertyField(ref _uidl, value, "Uidl"); }
        }

        [StorableProperty]
        public DateTime DateReceived
        {
            get { return _dateReceived; }
            set { SetPropertyField(ref _dateReceived, value, "DateReceived"); }
        }

        [StorableProperty]
        public string Subject
        {
            get { return _subject; }
            set { SetPropertyField(ref _subject, value, "Subject"); }
        }

        [StorableProperty]
        public bool IsRead
        {
            get { return _isRead; }
            // PropertyChanged fires only when SetPropertyField returns true; a false result raises
            // nothing.
            set
            {
                if (SetPropertyField(ref _isRead, value, "IsRead"))
                    NotifyPropertyChanged("IsRead");
            }
        }
        [StorableProperty]
        public bool IsHtml
        {
            get { return _isHtml; }
            set { SetPropertyField(ref _isHtml, value, "IsHtml"); }
        }

        [StorableProperty]
        public string Body
        {
            get { return _body; }
            set { SetPropertyField(ref _body, value, "Body"); }
        }

        [StorableProperty]
        public string To
        {
            get { return _to; }
            set { SetPropertyField(ref _to, value, "To"); }
        }

        [StorableProperty]
        public string From
        {
            get { return _from; }
            set { SetPropertyField(ref _from, value, "From"); }
        }

        [StorableProperty]
        public string Cc
        {
            get { return _cc; }
            set { SetPropertyField(ref _cc, value, "Cc"); }
        }

        [StorableProperty]
        public bool IsOverSize
        {
            get { return _isOverSize; }
            set
            {
                // This is written through SetPropertyField alone, with no PropertyChanged notice,
                // unlike IsRead.
                SetPropertyField(ref _isOverSize, value, "IsOverSize");
            }
        }

        /// <summary>
        /// Computed on every read by DataCollection.CurrentInstance.GetProcessesForMail(Hashcode).
        /// There is no cached list and no storage attribute.
        /// </summary>
        public List<Process> Processes
        {
            get
            {
                return DataCollection.CurrentInstance.GetProcessesForMail(Hashcode);
            }
        }
        #endregion Properties

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event only when a handler is attached. The empty-string default names no
        /// single property, which INotifyPropertyChanged listeners read as all properties changed.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Returns Subject, which may be null.
        /// </summary>
        public override string ToString()
        {
            return Subject;
        }
    }
}
