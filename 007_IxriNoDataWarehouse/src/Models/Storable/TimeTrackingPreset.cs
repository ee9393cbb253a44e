/*
 * Stores a time tracking preset in the timetrackingpresets table. It holds a name, the crew
 * members it applies to, the process and position it points at by hashcode, a Trade, a comment,
 * paid and visible flags, and decimal effort and priority values. Single-valued properties go
 * through SetPropertyField, while Persons is a list kept in its own link table. ToString returns
 * Name.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "timetrackingpresets")]
    public class TimeTrackingPreset : StorableBase
    {
        string _name;

        [StorableProperty]
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                SetPropertyField(ref _name, value, "Name");
            }
        }

        /// <summary>
        /// Saves the crew list to timetrackingpreset_personuser, using PersonHashcode as the child
        /// column name. As an auto-property it bypasses SetPropertyField, so replacing the list
        /// does not pass through the setter logic the other properties use.
        /// </summary>
        [StorableProperty(TableName = "timetrackingpreset_personuser", ChildColumnOverrideName = "PersonHashcode")]
        public List<Crew> Persons { get; set; } = new List<Crew>();

        string _processHashcode;

        [StorableProperty]
        public string ProcessHashcode
        {
            get
            {
                return _processHashcode;
            }

            set
            {
                SetPropertyField(ref _processHashcode, value, "ProcessHashcode");
            }
        }

        string _positionHashcode;

        [StorableProperty]
        public string PositionHashcode
        {
            get
            {
                return _positionHashcode;
            }

            set
            {
                SetPropertyField(ref _positionHashcode, value, "PositionHashcode");
            }
        }

        Trade _trade;

        [StorableProperty]
        public Trade Trade
        {
            get
            {
                return _trade;
            }

            set
            {
                SetPropertyField(ref _trade, value, "Trade");
            }
        }

        string _comment;

        [StorableProperty]
        public string Comment
        {
            get
            {
                return _comment;
            }

            set
            {
                SetPropertyField(ref _comment, value, "Comment");
            }
        }

        bool _isPaid;

        [StorableProperty]
        public bool IsPaid
        {
            get
            {
                return _isPaid;
            }

            set
            {
                SetPropertyField(ref _isPaid, value, "IsPaid");
            }
        }

        /// <summary>
        /// New presets start with IsVisible set to true, unlike the other flags, which start false.
        /// </summary>
        bool _isVisible = true;

        [StorableProperty]
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }

            set
            {
                SetPropertyField(ref _isVisible, value, "IsVisible");
            }
        }

        /// <summary>
        /// Effort and Priority are decimals, so fractional values keep their exact decimal digits.
        /// </summary>
        decimal _effort;

        [StorableProperty]
        public decimal Effort
        {
            get
            {
                return _effort;
            }

            set
            {
                SetPropertyField(ref _effort, value, "Effort");
            }
        }

        decimal _priority;

        [StorableProperty]
        public decimal Priority
        {
            get
            {
                return _priority;
            }

            set
            {
                SetPropertyField(ref _priority, value, "Priority");
            }
        }

        public override string ToString()
        {
            // Returns Name unchanged, so a preset without a name yields null.
            return Name;
        }
    }
}
