/*
 * Maps rows of timerequests, linking an article, a crew member, a transport, a process and a
 * position to a time span, a notice and an optional daily rate, along with crew and booking
 * confirmation statuses. Position has no StorableProperty and is stored through PositionHashcode,
 * which its setter keeps in step. Read-only flags test single status values, and further unstored
 * members hold selection and concurrency results set by callers. GetProperty answers export keys
 * by formatting the rate, dates and booleans and by falling back through Person, Position, Process
 * and the object's own properties.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace IxriNo.DataWarehouse.Models.Storable
{
  [StorableClass(TableName = "timerequests")]
  public class TimeRequest : StorableBase, ICloneable<TimeRequest>, IExportable
  {
    private ArticleInstance _article;
    private Crew _person;
    private Transport _transport;
    private Process _process;
    private string _positionHashcode;
    private Position _position;
    private BookingConfirmationStatus _crewBookingConfirmationStatus;
    private BookingConfirmationStatus _bookingBookingConfirmationStatus;
    private DateTime _start;
    private DateTime _end;
    private string _notice;
    private decimal? _dailyRate;
    private bool _noRateDefined;
    private string _crewOrderProcessHashcode;
    #region [ Properties ]

    [StorableProperty]
    public ArticleInstance Article { get => _article; set => SetPropertyField(ref _article, value, "Article"); }

    [StorableProperty]
    public Crew Person { get => _person; set => SetPropertyField(ref _person, value, "Person"); }

    [StorableProperty]
    public Transport Transport { get => _transport; set => SetPropertyField(ref _transport, value, "Transport"); }

    [StorableProperty]
    public Process Process { get => _process; set => SetPropertyField(ref _process, value, "Process"); }

    [StorableProperty]
    public string PositionHashcode { get => _positionHashcode; set => SetPropertyField(ref _positionHashcode, value, "PositionHashcode"); }

    /// <summary>
    /// Assigning a position copies its Hashcode into PositionHashcode, and assigning null clears
    /// it. Setting PositionHashcode directly does not touch this field, so the two can differ.
    /// </summary>
    public Position Position
    {
      get
      {
        return this._position;
      }
      set
      {
        this._position = value;
        if (this._position != null)
        {
          this.PositionHashcode = this._position.Hashcode;
        }
        else
        {
          this.PositionHashcode = null;
        }
      }
    }

    [StorableProperty(ColumnOverrideName = "CrewConfirmationStatus", Type = StorableProperty.StorableType.InImportExport)]
    public BookingConfirmationStatus CrewConfirmationStatus { get => _crewBookingConfirmationStatus; set => SetPropertyField(ref _crewBookingConfirmationStatus, value, "CrewConfirmationStatus"); }

    [StorableProperty(ColumnOverrideName = "BookingConfirmationStatus", Type = StorableProperty.StorableType.InImportExport)]
    public BookingConfirmationStatus BookingConfirmationStatus { get => _bookingBookingConfirmationStatus; set => SetPropertyField(ref _bookingBookingConfirmationStatus, value, "BookingConfirmationStatus"); }

    [StorableProperty]
    public DateTime Start { get => _start; set => SetPropertyField(ref _start, value, "Start"); }

    [StorableProperty]
    public DateTime End { get => _end; set => SetPropertyField(ref _end, value, "End"); }

    [StorableProperty]
    public string Notice { get => _notice; set => SetPropertyField(ref _notice, value, "Notice"); }

    [StorableProperty]
    public decimal? DailyRate { get => _dailyRate; set => SetPropertyField(ref _dailyRate, value, "DailyRate"); }

    [StorableProperty]
    public bool NoRateDefined { get => _noRateDefined; set => SetPropertyField(ref _noRateDefined, value, "NoRateDefined"); }

    [StorableProperty]
    public string CrewOrderProcessHashcode { get => _crewOrderProcessHashcode; set => SetPropertyField(ref _crewOrderProcessHashcode, value, "CrewOrderProcessHashcode"); }
    #endregion

    #region [ Computed Properties ]

    /// <summary>
    /// Hands the whole copy to GenericCloneController instead of copying field by field as
    /// RequiredDocumentDefinition and Trade do. clonedObject must already exist.
    /// </summary>
    public void Clone(ref TimeRequest clonedObject)
    {
      GenericCloneController.Clone(this, clonedObject);
    }

    /// <summary>
    /// Each crew status flag first rules out a null status, so an unset CrewConfirmationStatus
    /// reads as false for every crew flag.
    /// </summary>
    public bool CrewBookingStatusReserved
    {
      get
      {
        bool flag = false;
        if (CrewConfirmationStatus != null && CrewConfirmationStatus == BookingConfirmationStatus.Reserved)
        {
          flag = true;
        }
        return flag;
      }
    }

    public bool CrewBookingStatusOpen
    {
      get
      {
        bool flag = false;
        if (CrewConfirmationStatus != null && CrewConfirmationStatus == BookingConfirmationStatus.Open)
        {
          flag = true;
        }
        return flag;
      }
    }

    public bool CrewBookingStatusConfirmed
    {
      get
      {
        bool flag = false;
        if (CrewConfirmationStatus != null && CrewConfirmationStatus == BookingConfirmationStatus.Confirmed)
        {
          flag = true;
        }
        return flag;
      }
    }

    public bool CrewBookingStatusDeclined
    {
      get
      {
        bool flag = false;
        if (CrewConfirmationStatus != null && CrewConfirmationStatus == BookingConfirmationStatus.Declined)
        {
          flag = true;
        }
        return flag;
      }
    }

    /// <summary>
    /// Unlike the other booking flags, this one is true both when BookingConfirmationStatus is null
    /// and when it equals Undefined.
    /// </summary>
    public bool BookingStatusUndefined
    {
      get
      {
        bool flag = false;
        if (BookingConfirmationStatus == null || BookingConfirmationStatus == BookingConfirmationStatus.Undefined)
        {
          flag = true;
        }
        return flag;
      }
    }

    public bool BookingStatusReserved
    {
      get
      {
        bool flag = false;
        if (BookingConfirmationStatus != null && BookingConfirmationStatus == BookingConfirmationStatus.Reserved)
        {
          flag = true;
        }
        return flag;
      }
    }

    public bool BookingStatusCandidateOfChoice
    {
      get
      {
        bool flag = false;
        if (BookingConfirmationStatus != null && BookingConfirmationStatus == BookingConfirmationStatus.CandidateOfChoice)
        {
          flag = true;
        }
        return flag;
      }
    }

    public bool BookingStatusOpen
    {
      get
      {
        bool flag = false;
        if (BookingConfirmationStatus != null && BookingConfirmationStatus == BookingConfirmationStatus.Open)
        {
          flag = true;
        }
        return flag;
      }
    }

    public bool BookingStatusConfirmed
    {
      get
      {
        bool flag = false;
        if (BookingConfirmationStatus != null && BookingConfirmationStatus == BookingConfirmationStatus.Confirmed)
        {
          flag = true;
        }
        return flag;
      }
    }

    public bool BookingStatusDeclined
    {
      get
      {
        bool flag = false;
        if (BookingConfirmationStatus != null && BookingConfirmationStatus == BookingConfirmationStatus.Declined)
        {
          flag = true;
        }
        return flag;
      }
    }

    /// <summary>
    /// None of these members has a StorableProperty attribute. Apart from the two lists created in
    /// the constructor, they are only set from outside this class, and the Loaded flags start as
    /// false.
    /// </summary>
    public bool ConfirmationForRequestedTimeSpan { get; set; }
    public bool ConcurrentTimeRequestsLoaded { get; set; }
    public List<string> ConcurrentTimeRequests { get; set; }
    public bool ConcurrentBookingsLoaded { get; set; }
    public bool ConcurrentBookingsExist { get; set; }
    public List<string> ConcurrentBookings { get; set; }

    public bool IsSelected { get; set; }

    public List<Position> SelectedPositions { get; set; }
    #endregion

    /// <summary>
    /// Creates both concurrency lists so callers can add to them without a null check. Every other
    /// member keeps its default value.
    /// </summary>
    public TimeRequest()
    {
      this.ConcurrentTimeRequests = new List<string>();
      this.ConcurrentBookings = new List<string>();
    }

    #region [ IExportable ]
    /// <summary>
    /// A fixed, untranslated name, unlike the ExportName of TimeTracking.
    /// </summary>
    public string ExportName
    {
      get
      {
        return "TimeRequest";
      }
    }

    /// <summary>
    /// Returns string.Empty for a null or empty key and for any lookup that ends in null.
    /// </summary>
    public object GetProperty(string key)
    {
      object obj = null;
      try
      {
        if (!string.IsNullOrEmpty(key))
        {
          // The four Unformatted keys read Name, Info, Info2 and Info3 straight from Position.
          // When there is no Position they fall through to the general lookup below.
          if (string.Compare(key, "UnformattedPositionName") == 0 && Position != null)
          {
            obj = Position.GetProperty("Name");
          }
          else if (string.Compare(key, "UnformattedPositionInfo") == 0 && Position != null)
          {
            obj = Position.GetProperty("Info");
          }
          else if (string.Compare(key, "UnformattedPositionInfo2") == 0 && Position != null)
          {
            obj = Position.GetProperty("Info2");
          }
          else if (string.Compare(key, "UnformattedPositionInfo3") == 0 && Position != null)
          {
            obj = Position.GetProperty("Info3");
          }
          else if (string.Compare(key, "Notice") == 0)
          {
            obj = Notice;
          }
          else if (string.Compare(key, "DailyRate") == 0)
          {
            // A set rate is rounded to two places with banker's rounding, formatted as N2 in the
            // current culture, and followed by the default currency symbol, so 12.345 becomes
            // 12.34 plus the symbol. When NoRateDefined is set or the rate is null, the
            // GridNoRateDefined translation is returned.
            if (!NoRateDefined && DailyRate != null)
            {
              obj = Decimal.Round((decimal)DailyRate, 2).ToString("N2") + DataCollection.CurrentInstance.IxriNoSettings.DefaultCurrency.Symbol;
            }
            else
            {
              obj = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("GridNoRateDefined");
            }
          }
          else
          {
            // Person, Position and Process are asked in turn, and a later source replaces the
            // result whenever the current one is null, an empty string or any non-string value.
            // Only a non-empty string stops the chain: if Person returns a DateTime, Position's
            // answer replaces it even when that answer is null.
            PropertyInfo prop;
            if (Person != null)
            {
              if (obj == null || (obj.GetType() == typeof(String)) && string.IsNullOrEmpty((string)obj) || obj.GetType() != typeof(String))
              {
                obj = Person.GetProperty(key);
              }
            }
            if (Position != null)
            {
              if (obj == null || (obj.GetType() == typeof(String)) && string.IsNullOrEmpty((string)obj) || obj.GetType() != typeof(String))
              {
                obj = Position.GetProperty(key);
              }
            }
            if (Process != null)
            {
              if (obj == null || (obj.GetType() == typeof(String)) && string.IsNullOrEmpty((string)obj) || obj.GetType() != typeof(String))
              {
                obj = Process.GetProperty(key);
              }
            }
            // The object's own public property of that name is read only when the sources left
            // null or an empty string. A non-string value from them is returned unformatted.
            if (obj == null || ((obj is String) && string.IsNullOrEmpty((string)obj)))
            {
              prop = this.GetType().GetProperty(key);
              if (prop != null)
              {
                obj = prop.GetGetMethod(true).Invoke(this, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, null, null);
                // Only values read from this object are formatted here: a DateTime uses the
                // configured date format and a bool becomes a check or cross mark.
                if (obj != null && obj is DateTime)
                {
                  obj = ((DateTime)obj).ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat);
                }
                else if (obj != null && obj is Boolean)
                {
                  if ((Boolean)obj)
                  {
                    obj = "✓";
                  }
                  else
                  {
                    obj = "✗";
                  }
                }
              }
            }
          }
        }
        if (obj == null)
        {
          return string.Empty;
        }
      }
      catch (Exception ex)
      {
        // The exception is logged with this object, and throw keeps the original stack trace for
        // the caller.
        ex.Log(this);
        throw;
      }
      return obj;
    }

    /// <summary>
    /// Returns an empty string for every key and list.
    /// </summary>
    public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
    {
      return String.Empty;
    }
    #endregion
  }
}
