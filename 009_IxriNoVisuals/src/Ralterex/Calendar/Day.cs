/*
 * Holds one bindable calendar day: its date, notes, display flags, a clamped factor and a
 * working-day type. Each notifying setter raises PropertyChanged only when the stored value
 * actually changes. The WorkingDayType setter also announces TypeIcon and the five type flags,
 * because those are computed from the same field and have no setters of their own. Icons are
 * static bitmaps shared by every instance, and the static display names are shared across all
 * days.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using System;
using System.ComponentModel;
using System.Windows.Media.Imaging;

namespace Ralterex.Calendar
{
    public class Day : INotifyPropertyChanged

    {
        public event PropertyChangedEventHandler PropertyChanged;

        #region Fields
        private DateTime _date;
        private string _notes;
        /// <summary>
        /// These flags start false, so a new day is not selected, not in the shown month, not today
        /// and not a holiday until a caller sets them.
        /// </summary>
        private bool _enabled = false;
        private bool _isTargetMonth = false;
        private bool _isToday = false;
        private bool _isHoliday = false;
        /// <summary>
        /// Starts at 1; the DayFactor setter keeps it within 0 to 10.
        /// </summary>
        private decimal _dayFactor = 1;
        private WorkingDayType _workingDayType;
        #endregion


        #region Constructors
        public Day()
        {
            // Goes through the property, so it only assigns when Undefined differs from the
            // field's default enum value; no listener can be attached yet, so no event reaches
            // anyone.
            this.WorkingDayType = WorkingDayType.Undefined;
        }
        #endregion


        #region Properties

        /// <summary>
        /// Set as TRUE if this day equals today.
        /// </summary>
        public bool IsToday
        {
            get { return _isToday; }
            set
            {
                // Comparing first avoids raising change events, and refreshing bindings, when a
                // binding writes back the same value.
                if (_isToday != value)
                {
                    _isToday = value;
                    // The null check covers the case where nothing has subscribed yet.
                    if (PropertyChanged != null)
                        this.PropertyChanged(this, new PropertyChangedEventArgs("IsToday"));
                }
            }
        }

        /// <summary>
        /// Indicates if the calendar is currently displaying the month this day refers to.
        /// </summary>
        public bool IsTargetMonth
        {
            get
            {
                return _isTargetMonth;
            }
            set
            {
                if (_isTargetMonth != value)
                {
                    _isTargetMonth = value;
                    if (PropertyChanged != null)
                        this.PropertyChanged(this, new PropertyChangedEventArgs("IsTargetMonth"));
                }
            }
        }

        /// <summary>
        /// Indicates if a user selected this day.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    if (PropertyChanged != null)
                        this.PropertyChanged(this, new PropertyChangedEventArgs("Enabled"));
                }
            }
        }

        /// <summary>
        /// Indicates if this day is a holiday.
        /// </summary>
        public bool IsHoliday
        {
            get
            {
                return _isHoliday;
            }
            set
            {
                if (_isHoliday != value)
                {
                    _isHoliday = value;
                    if (PropertyChanged != null)
                        this.PropertyChanged(this, new PropertyChangedEventArgs("IsHoliday"));
                }
            }
        }

        public decimal DayFactor
        {
            get { return this._dayFactor; }
            set
            {
                // Out-of-range input is clamped rather than rejected: -2 is stored as 0 and 12.5
                // as 10. The comparison below uses the clamped value, so setting 15 while the
                // factor is already 10 raises no event.
                if (value < 0)
                    value = 0;

                if (value > 10)
                    value = 10;

                if (this._dayFactor != value)
                {
                    this._dayFactor = value;

                    if (this.PropertyChanged != null)
                        this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(DayFactor)));
                }
            }
        }

        /// <summary>
        /// Looked up again on every read from the shared configuration's translations; no change
        /// notification is ever raised for it.
        /// </summary>
        public string DayFactorToolTip => DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ToolTipConfigurableWorkingDayTypeDayFactor");

        /// <summary>
        /// Static, so a new value affects every day at once, and no PropertyChanged is raised for
        /// it.
        /// </summary>
        public static string IsNotCheckedName
        {
            get { return _isNotCheckedName; }
            set { _isNotCheckedName = value; }
        }

        public static string EventDayName
        {
            get { return _eventDayName; }
            set { _eventDayName = value; }
        }

        /// <summary>
        /// These flags are read straight from the field, and their only change notices come from
        /// the WorkingDayType setter, so any change to the type must go through that property for
        /// bindings to refresh.
        /// </summary>
        public bool IsRollDay => this._workingDayType == WorkingDayType.Uncharged;

        public bool EventDay => this._workingDayType == WorkingDayType.Charged;

        public bool IsShippingDay => this._workingDayType == WorkingDayType.Shipping;

        public bool IsPickingDay => this._workingDayType == WorkingDayType.Picking;

        public bool IsConfigurableDay => this._workingDayType == WorkingDayType.Configurable;

        /// <summary>
        /// These three are plain auto-properties with no notification, so a binding will not see a
        /// value set after it has read them.
        /// </summary>
        public bool IsUtilization { get; set; } = false;

        public string UtilizationColor { get; set; } = null;

        public string UtilizationToolTip { get; set; } = null;

        public WorkingDayType WorkingDayType
        {
            get { return this._workingDayType; }
            set
            {
                if (this._workingDayType != value)
                {
                    // The field is updated before any event is raised, so handlers reading
                    // TypeIcon or the flags already see the new type.
                    this._workingDayType = value;


                    if (this.PropertyChanged != null)
                    {
                        // Each dependent property is announced by name; a new property derived
                        // from the type needs its own line here.
                        this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(WorkingDayType)));
                        this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(TypeIcon)));
                        this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsRollDay)));
                        this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(EventDay)));
                        this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsShippingDay)));
                        this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsPickingDay)));
                        this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsConfigurableDay)));
                    }
                }

            }
        }

        /// <summary>
        /// Created once for the type and shared, so every day of a given type hands out the same
        /// image object.
        /// </summary>
        public static BitmapImage UndefinedImage = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/trans30.png", UriKind.Absolute));

        public static BitmapImage PickingImage = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/article32.png", UriKind.Absolute));

        public static BitmapImage ShippingImage = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/transport32.png", UriKind.Absolute));

        public static BitmapImage UnchargedImage = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/hideprices32.png", UriKind.Absolute));

        public static BitmapImage ChargedImage = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/tick32.png", UriKind.Absolute));

        public static BitmapImage ConfigurableImage = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/crewskills32.png", UriKind.Absolute));

        public BitmapImage TypeIcon
        {
            get
            {
                // Each type maps to one shared image; a value not listed here returns null, which
                // leaves a bound image empty.
                if(this._workingDayType == WorkingDayType.Undefined)
                    return UndefinedImage;

                if(this._workingDayType == WorkingDayType.Picking)
                    return PickingImage;

                if(this._workingDayType == WorkingDayType.Shipping)
                    return ShippingImage;

                if(this._workingDayType == WorkingDayType.Uncharged)
                    return UnchargedImage;

                if(this._workingDayType == WorkingDayType.Charged)
                    return ChargedImage;

                if(this._workingDayType == WorkingDayType.Configurable)
                    return ConfigurableImage;

                return null;

            }
        }


        /// <summary>
        /// Static like the other names, so it is shared by all days and changes raise no
        /// notification.
        /// </summary>
        public static string IsRollDayName
        {
            get { return _isRollDayName; }
            set { _isRollDayName = value; }
        }

        public string Notes
        {
            get
            {
                return _notes;
            }
            set
            {
                // Strings compare by value here, so assigning equal text raises nothing.
                if (_notes != value)
                {
                    _notes = value;
                    if (PropertyChanged != null)
                        this.PropertyChanged(this, new PropertyChangedEventArgs("Notes"));
                }
            }
        }

        public DateTime Date
        {
            get
            {
                return _date;
            }
            set
            {
                // DateTime equality compares ticks only, so the same instant with a different Kind
                // counts as unchanged.
                if (_date != value)
                {
                    _date = value;
                    if (PropertyChanged != null)
                        this.PropertyChanged(this, new PropertyChangedEventArgs("Date"));
                }
            }
        }

        /// <summary>
        /// Uses the default DateTime format of the current culture.
        /// </summary>
        public override string ToString() => Date.ToString();


        /// <summary>
        /// Default display texts for the static name properties, replaceable at run time through
        /// their setters.
        /// </summary>
        private static string _isNotCheckedName = "Not checked";

        private static string _eventDayName = "Event day";


        private static string _isRollDayName = "Roll day";

        #endregion
    }
}
