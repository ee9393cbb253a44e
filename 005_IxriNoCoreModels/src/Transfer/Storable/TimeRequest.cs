/*
 * Models a time request row in timerequests that links an article, a crew person, a process and a
 * position by hashcode. It also holds a booked Start and End, a notice and an optional daily rate.
 * Only the hashcode strings are stored. Article, Person, Process and Position are in-memory
 * references whose setters copy the referenced Hashcode into the matching storable field, or set
 * it to null when the reference is cleared. Two confirmation statuses are stored as hashcodes in
 * their own columns, and CrewOrderProcessHashcode holds a further process link that has no object
 * property.
 */
using IxriNo.Core.Models.Enum;
using IxriNo.Core.Storing.Attributes;
using System;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "timerequests")]
    public class TimeRequest : TransferStorableBase
    {
        /// <summary>
        /// Sets nothing, so every link starts null and Start and End start at DateTime.MinValue.
        /// </summary>
        public TimeRequest()
        {
        }
        private string _articleHashcode;
        [StorableProperty]
        public string ArticleHashcode
        {
            get { return _articleHashcode; }
            set { SetPropertyField(ref _articleHashcode, value); }
        }

        private ArticleInstance _article;
        /// <summary>
        /// Not used on web service
        /// </summary>
        public ArticleInstance Article
        {
            get { return _article; }
            set
            {
                SetPropertyField(ref _article, value);
                // Runs after SetPropertyField so the hashcode follows the reference just stored;
                // setting Article to null also clears ArticleHashcode. Setting ArticleHashcode
                // directly does not touch Article, so the two can disagree.
                this.ArticleHashcode = _article != null ? _article.Hashcode : null;
            }
        }

        private string _personHashcode;
        [StorableProperty]
        public string PersonHashcode
        {
            get { return _personHashcode; }
            set { SetPropertyField(ref _personHashcode, value); }
        }

        private PersonCrew _person;
        public PersonCrew Person
        {
            get { return _person; }
            set
            {
                // Unlike Article, the person reference is assigned straight to the field; only the
                // PersonHashcode write below goes through SetPropertyField.
                _person = value;
                if (_person != null)
                {
                    this.PersonHashcode = _person.Hashcode;
                }
                else
                {
                    this.PersonHashcode = null;
                }
            }
        }

        private string _processHashcode;
        [StorableProperty]
        public string ProcessHashcode
        {
            get { return _processHashcode; }
            set { SetPropertyField(ref _processHashcode, value); }
        }

        private Process _process;
        public Process Process
        {
            get { return _process; }
            set
            {
                // ProcessHashcode follows the reference in the same way and becomes null when the
                // reference is cleared; setting ProcessHashcode alone leaves this reference
                // unchanged.
                _process = value;
                if (_process != null)
                {
                    this.ProcessHashcode = _process.Hashcode;
                }
                else
                {
                    this.ProcessHashcode = null;
                }
            }
        }

        private string _positionHashcode;
        [StorableProperty]
        public string PositionHashcode
        {
            get { return _positionHashcode; }
            set { SetPropertyField(ref _positionHashcode, value); }
        }

        private Position _position;
        public Position Position
        {
            get { return _position; }
            set
            {
                // Same mirroring as for Person and Process: PositionHashcode takes the position's
                // Hashcode, or null.
                _position = value;
                if (_position != null)
                {
                    this.PositionHashcode = _position.Hashcode;
                }
                else
                {
                    this.PositionHashcode = null;
                }
            }
        }

        private BookingConfirmationStatus _crewBookingConfirmationStatus;
        /// <summary>
        /// Stored with StorableType.HASHCODE in the CrewConfirmationStatus column; the field behind
        /// it is _crewBookingConfirmationStatus.
        /// </summary>
        [StorableProperty(Type = StorableProperty.StorableType.HASHCODE, ColumnOverrideName = "CrewConfirmationStatus")]
        public BookingConfirmationStatus CrewConfirmationStatus
        {
            get
            {
                return _crewBookingConfirmationStatus;
            }
            set
            {
                SetPropertyField(ref _crewBookingConfirmationStatus, value);
            }
        }

        private BookingConfirmationStatus _bookingBookingConfirmationStatus;
        /// <summary>
        /// Same storage kind as the crew status, but in the BookingConfirmationStatus column and
        /// held in its own field, so the two statuses change independently.
        /// </summary>
        [StorableProperty(Type = StorableProperty.StorableType.HASHCODE, ColumnOverrideName = "BookingConfirmationStatus")]
        public BookingConfirmationStatus BookingConfirmationStatus
        {
            get
            {
                return _bookingBookingConfirmationStatus;
            }
            set
            {
                SetPropertyField(ref _bookingBookingConfirmationStatus, value);
            }
        }

        /// <summary>
        /// Start and End are not nullable, so an unset request holds DateTime.MinValue for both;
        /// nothing here checks that End comes after Start.
        /// </summary>
        private DateTime _start;
        [StorableProperty]
        public DateTime Start
        {
            get { return _start; }
            set { SetPropertyField(ref _start, value); }
        }
        
        private DateTime _end;
        [StorableProperty]
        public DateTime End
        {
            get { return _end; }
            set { SetPropertyField(ref _end, value); }
        }
        
        private string _notice;
        [StorableProperty]
        public string Notice
        {
            get { return _notice; }
            set { SetPropertyField(ref _notice, value); }
        }

        /// <summary>
        /// Null means no rate is stored. NoRateDefined is a separate stored flag that is not
        /// derived from DailyRate, so each is set on its own.
        /// </summary>
        private decimal? _dailyRate;
        [StorableProperty]
        public decimal? DailyRate
        {
            get
            {
                return _dailyRate;
            }
            set { SetPropertyField(ref _dailyRate, value); }
        }

        private bool _noRateDefined;
        [StorableProperty]
        public bool NoRateDefined
        {
            get { return _noRateDefined; }
            set { SetPropertyField(ref _noRateDefined, value); }
        }

        private string _crewOrderProcessHashcode;
        /// <summary>
        /// Stored apart from ProcessHashcode and set only as a string, since no object property
        /// writes it.
        /// </summary>
        [StorableProperty]
        public string CrewOrderProcessHashcode
        {
            get { return _crewOrderProcessHashcode; }
            set { SetPropertyField(ref _crewOrderProcessHashcode, value); }
        }
    }
}
