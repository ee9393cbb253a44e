/*
 * Records one span of crew working time in personcrewtimetrackings, tied to a person, a process
 * and a trade by hashcode. Every new instance gets a fresh dash-free GUID as its Hashcode. While
 * IsRunning is true, MinutesToCharge is worked out from Start to the current local time, minus
 * MinutesBreak, and HoursToCharge divides that by 60. Once the tracking is stopped, the stored
 * minutes are returned instead. The cost fields and the charged, released, running, archived and
 * paid flags are stored as set and are not derived here.
 */
using Newtonsoft.Json;
using NJsonSchema.Annotations;
using IxriNo.Core.Storing.Attributes;
using System;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "personcrewtimetrackings")]
    [JsonSchemaFlatten]
    public class TimeTracking : TransferStorableBase
    {
        public TimeTracking()
        {
            // The "N" format gives 32 hex digits with no dashes or braces.
            this.Hashcode = Guid.NewGuid().ToString("N");
        }
        string _personHashcode;
        [StorableProperty]
        public string PersonHashcode
        {
            get { return _personHashcode; }
            set { SetPropertyField(ref _personHashcode, value); }
        }

        string _processHashcode;
        [StorableProperty]
        public string ProcessHashcode
        {
            get { return _processHashcode; }
            set { SetPropertyField(ref _processHashcode, value); }
        }

        string _tradeHashcode;
        [StorableProperty]
        public string TradeHashcode
        {
            get { return _tradeHashcode; }
            set { SetPropertyField(ref _tradeHashcode, value); }
        }

        DateTime? _start;
        [StorableProperty]
        public DateTime? Start
        {
            get { return _start; }
            set { SetPropertyField(ref _start, value); }
        }

        DateTime? _end;
        [StorableProperty]
        public DateTime? End
        {
            get { return _end; }
            set { SetPropertyField(ref _end, value); }
        }

        /// <summary>
        /// The break is subtracted from elapsed time only while the tracking runs; for a stopped
        /// tracking the stored MinutesToCharge is used as given.
        /// </summary>
        int _minutesBreak = 0;
        [StorableProperty]
        public int MinutesBreak
        {
            get { return _minutesBreak; }
            set { SetPropertyField(ref _minutesBreak, value); }
        }

        int _minutesToCharge = 0;
        [StorableProperty]
        public int MinutesToCharge
        {
            get
            {
                // Three cases follow. A running tracking with a Start gets live minutes, a stopped
                // one with a Start gets the stored value, and no Start gives 0 in either state.
                // For example, running for 90.5 minutes with MinutesBreak 15 gives (int)90.5 = 90,
                // minus 15, which is 75. The cast cuts off the fraction, and a Start later than
                // now makes the result negative.
                if (IsRunning)
                {
                    // Calc MinutesToCharge on the fly
                    if (Start.HasValue)
                        return (int)(DateTime.Now - Start.Value).TotalMinutes - this.MinutesBreak;
                }
                else if (Start.HasValue)
                {
                    return _minutesToCharge;
                }
                return 0;
            }
            // The setter always stores the value, but a running tracking ignores it on read until
            // IsRunning becomes false.
            set { SetPropertyField(ref _minutesToCharge, value); }
        }
        [JsonIgnore]
        public decimal HoursToCharge
        {
            // Decimal division keeps the fraction, so 75 minutes gives 1.25 hours. The JsonIgnore
            // attribute keeps this derived value out of Newtonsoft.Json output.
            get { return (decimal)this.MinutesToCharge / 60; }
        }

        decimal _costsPerHour;
        [StorableProperty]
        public decimal CostsPerHour
        {
            get { return _costsPerHour; }
            set
            {
                SetPropertyField(ref _costsPerHour, value);
            }
        }

        /// <summary>
        /// Stored as set; nothing here multiplies CostsPerHour by HoursToCharge.
        /// </summary>
        decimal _costsTotal;
        [StorableProperty]
        public decimal CostsTotal
        {
            get { return _costsTotal; }
            set
            {
                SetPropertyField(ref _costsTotal, value);
            }
        }

        string _commentary;
        [StorableProperty]
        public string Commentary
        {
            get { return _commentary; }
            set { SetPropertyField(ref _commentary, value); }
        }

        string _externalId;
        [StorableProperty]
        public string ExternalId
        {
            get { return _externalId; }
            set { SetPropertyField(ref _externalId, value); }
        }

        bool _isCharged;
        [StorableProperty]
        public bool IsCharged
        {
            get { return _isCharged; }
            set
            {
                SetPropertyField(ref _isCharged, value);
            }
        }

        bool _isReleased;
        [StorableProperty]
        public bool IsReleased
        {
            get { return _isReleased; }
            set
            {
                SetPropertyField(ref _isReleased, value);
            }
        }

        bool _isRunning;
        [StorableProperty]
        public bool IsRunning
        {
            get { return _isRunning; }
            set
            {
                SetPropertyField(ref _isRunning, value);
            }
        }

        bool _isArchived;
        [StorableProperty]
        public bool IsArchived
        {
            get { return _isArchived; }
            set { SetPropertyField(ref _isArchived, value); }
        }

        bool _isPaid;
        [StorableProperty]
        public bool IsPaid
        {
            get { return _isPaid; }
            set { SetPropertyField(ref _isPaid, value); }
        }

        /// <summary>Not used on web server</summary>
        string _summaryHashcode;
        /// <summary>
        /// It has JsonIgnore and no StorableProperty, so the value is neither serialized to JSON
        /// nor stored as a column.
        /// </summary>
        [JsonIgnore]
        public string SummaryHashcode
        {
            get { return _summaryHashcode; }
            set { SetPropertyField(ref _summaryHashcode, value); }
        }
    }
}
