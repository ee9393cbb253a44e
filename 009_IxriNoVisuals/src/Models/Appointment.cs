/*
 * View-model classes for calendar and availability views. Availability rows hold per-date cells
 * whose background brush depends on the cell type and value. An appointment raises change
 * notifications for its data and derives its margins from an Offset. A day group pairs a date with
 * its appointments and builds a header label. Only Appointment notifies bindings; the other
 * classes are plain property holders, so bindings don't see later edits to them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace IxriNo.Visuals.Models
{
    public class AvailabilityOverviewModelRow
    {
        public AvailabilityOverviewModelRow()
        {
            this.AvailabilityOverviewModels = new List<AvailabilityOverviewModel>();
        }

        public List<AvailabilityOverviewModel> AvailabilityOverviewModels { get; set; }

        public string Article { get; set; }
        public string Warehouse { get; set; }
    }

    public class AvailabilityOverviewModel
    {
        public AvailabilityOverviewModelType AvailabilityOverviewModelType { get; set; }

        public bool TypeIsNumeric { get { return AvailabilityOverviewModelType == AvailabilityOverviewModelType.NUMERIC; } }

        public bool TypeIsGANTT { get { return AvailabilityOverviewModelType == AvailabilityOverviewModelType.GANTT; } }

        public System.Windows.Media.Brush BackgroundColor
        {
            get
            {
                System.Windows.Media.Brush color = System.Windows.Media.Brushes.Transparent;
                System.Windows.Media.BrushConverter converter = new System.Windows.Media.BrushConverter();

                // A numeric cell below zero turns red; for example NumericValue -3 gives red,
                // while 0 stays transparent.
                if(TypeIsNumeric && NumericValue < 0)                  
                    color = (System.Windows.Media.Brush)converter.ConvertFromString("#D24242"); //Red

                // The cell type is a single enum value, so this check and the red one can never
                // both apply.
                if (TypeIsGANTT && BackgroundShown)
                    color = System.Windows.Media.Brushes.Orange;

                return color;
            }
        }

        public DateTime Date { get; set; }
        public decimal NumericValue { get; set; }
        public string DisplayValue { get; set; }
        public string ToolTip { get; set; }
        public string ProcessHashcode { get; set; }
        public bool BackgroundShown { get; set; }
    }

    public class Appointment : INotifyPropertyChanged
    {
        private object _dataContext;
        private DateTime _startTime;
        private DateTime _endTime;
        private string _subject;
        private string _body;
        public override string ToString()
        {
            return Subject;
        }



        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; each setter calls this only
        /// after its value has really changed.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public object DataContext
        {
            get
            {
                return _dataContext;
            }
            set
            {

                // For object, != compares references, so assigning a different but equal object
                // still counts as a change.
                if (_dataContext != value)
                {
                    _dataContext = value;
                    NotifyPropertyChanged("DataContext");
                }
            }
        }
        public DateTime StartTime
        {
            get
            {
                return _startTime;
            }
            set
            {

                if (_startTime != value)
                {
                    _startTime = value;
                    NotifyPropertyChanged("StartTime");
                }
            }
        }

        public DateTime EndTime
        {
            get
            {
                return _endTime;
            }
            set
            {

                if (_endTime != value)
                {
                    _endTime = value;
                    NotifyPropertyChanged("EndTime");
                }
            }
        }

        public string Subject
        {
            get
            {
                return _subject;
            }
            set
            {

                // String comparison is by value, so assigning the same text raises no event.
                if (_subject != value)
                {
                    _subject = value;
                    NotifyPropertyChanged("Subject");
                }
            }
        }

        public string Body
        {
            get
            {
                return _body;
            }
            set
            {

                if (_body != value)
                {
                    _body = value;
                    NotifyPropertyChanged("Body");
                }
            }
        }

        /// <summary>
        /// Neither Offset nor Margin raises notifications, so changing Offset after binding does
        /// not update the shown Margin.
        /// </summary>
        public int Offset { get; set; }

        public Thickness Margin
        {
            get
            {
                // Each Offset step adds 15 left and right and 20 at the top, and takes 15 from the
                // bottom; Offset 0 gives (3, 5, 3, 1), Offset 1 gives (18, 25, 18, -14).
                return new Thickness(3 + 15 * Offset, 5 + 20 * Offset,  3 + 15 * Offset, 1 - 15 * Offset);
            }
        }

        public Thickness RolloutMargin
        {
            get
            {
                return new Thickness(0, -10, 0, 0);
            }
        }
    }

    public class DayAppointmentCollection
    {
        public DateTime Day { get; set; }

        /// <summary>
        /// Abbreviated weekday in the current culture, then the date in the configured short
        /// format; reading this needs DataCollection.CurrentInstance to be set.
        /// </summary>
        public string DayColumn { get { return string.Format("{0}, {1}", Day.ToString("ddd"), Day.ToString(IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration.DateFormat.ShortDateFormat)); } }

        /// <summary>
        /// Has no initial collection, so whoever creates the group must assign one.
        /// </summary>
        public ObservableCollection<Appointment> Appointments { get; set; }
    }


}
