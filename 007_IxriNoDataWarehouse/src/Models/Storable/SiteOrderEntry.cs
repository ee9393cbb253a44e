/*
 * Entry stored in siteorderentries that records a quantity of one position moving from a source to
 * a target warehouse, with an order date, a target date, a done flag and a comment. Process and
 * Position are held on the instance, and their setters fill ProcessHashcode and PositionHashcode.
 * Only those hashcodes are tagged for storage, while the two warehouses are tagged as objects.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "siteorderentries")]
    public class SiteOrderEntry : StorableBase
    {
        private Process _process;
        private Position _position;
        private decimal _quantity;
        private DateTime _orderDate;
        private DateTime _targetDate;
        private Warehouse _sourceWarehouse;
        private Warehouse _targetWarehouse;
        private bool _isDone;
        private string _comment;
        private string _processHashcode;
        private string _positionHashcode;

        /// <summary>
        /// Quantity is a decimal, so fractional amounts pass through unchanged.
        /// </summary>
        [StorableProperty]
        public decimal Quantity
        {
            get => _quantity;
            set => SetPropertyField(ref _quantity, value);
        }

        [StorableProperty]
        public DateTime OrderDate
        {
            get => _orderDate;
            set => SetPropertyField(ref _orderDate, value);
        }

        [StorableProperty]
        public DateTime TargetDate
        {
            get => _targetDate;
            set => SetPropertyField(ref _targetDate, value);
        }

        [StorableProperty]
        public Warehouse SourceWarehouse
        {
            get => _sourceWarehouse;
            set => SetPropertyField(ref _sourceWarehouse, value);
        }

        [StorableProperty]
        public Warehouse TargetWarehouse
        {
            get => _targetWarehouse;
            set => SetPropertyField(ref _targetWarehouse, value);
        }

        [StorableProperty]
        public bool IsDone
        {
            get => _isDone;
            set => SetPropertyField(ref _isDone, value);
        }

        [StorableProperty]
        public string Comment
        {
            get => _comment;
            set => SetPropertyField(ref _comment, value);
        }

        [StorableProperty]
        public string ProcessHashcode
        {
            get => _processHashcode;
            set => SetPropertyField(ref _processHashcode, value);
        }

        /// <summary>
        /// Assigning a process copies its Hashcode into ProcessHashcode, and assigning null clears
        /// it to null. The field is set directly, not through SetPropertyField. Setting
        /// ProcessHashcode alone does not touch _process, so the two can point to different
        /// processes.
        /// </summary>
        public Process Process
        {
            get => _process;
            set
            {
                _process = value;
                if (_process != null)
                {
                    ProcessHashcode = _process.Hashcode;
                }
                else
                {
                    ProcessHashcode = null;
                }
            }
        }

        [StorableProperty]
        public string PositionHashcode
        {
            get => _positionHashcode;
            set => SetPropertyField(ref _positionHashcode, value);
        }

        /// <summary>
        /// Works the same way as Process. For example, assigning a Position whose Hashcode is "p1"
        /// sets PositionHashcode to "p1", and assigning null sets it to null rather than to an
        /// empty string. Setting PositionHashcode directly leaves _position unchanged.
        /// </summary>
        public Position Position
        {
            get => _position;
            set
            {
                _position = value;
                if (_position != null)
                {
                    PositionHashcode = _position.Hashcode;
                }
                else
                {
                    PositionHashcode = null;
                }
            }
        }
    }
}
