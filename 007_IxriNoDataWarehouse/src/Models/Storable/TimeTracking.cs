/*
 * Maps rows of personcrewtimetrackings, linking a person, project, process, trade, article
 * summary, position and preset to nullable start and end times, a break, rates, costs and status
 * flags. Derived members compute chargeable minutes and hours from these times. They use the
 * quarter-hour helpers of TimeTrackingController when the current IxriNoSettings ask for rounding,
 * and a running entry counts as ending now. Each new instance gets a random hashcode, and exports
 * read properties by path.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Storable
{
  [StorableClass(TableName = "personcrewtimetrackings")]
  public class TimeTracking : StorableBase, IExportable
  {
    private Person _person;
    private Project _project;
    private Process _process;
    private Trade _trade;
    private ArticleSummary _articleSummary;
    private Position _position;
    private TimeTrackingPreset _preset;
    private DateTime? _start;
    private DateTime? _end;
    private decimal _minutesBreak;
    private decimal _minutesToCharge;
    private decimal _costsPerHour;
    private decimal _costsTotal;
    private string _commentary;
    private bool _isCharged;
    private bool _isReleased;
    private bool _isRunning;
    private bool _isArchived;
    private bool _isPaid;
    private TimeTrackingSummary _timeTrackingSummary;
    private string _summaryHashcode;
    #region [ Properties ]

    [StorableProperty]
    public Person Person { get => _person; set => SetPropertyField(ref _person, value, "Person"); }

    [StorableProperty]
    public Project Project { get => _project; set => SetPropertyField(ref _project, value, "Project"); }

    [StorableProperty]
    public Process Process { get => _process; set => SetPropertyField(ref _process, value, "Process"); }

    [StorableProperty]
    public Trade Trade { get => _trade; set => SetPropertyField(ref _trade, value, "Trade"); }

    [StorableProperty]
    public ArticleSummary ArticleSummary { get => _articleSummary; set => SetPropertyField(ref _articleSummary, value, "ArticleSummary"); }

    [StorableProperty]
    public Position Position { get => _position; set => SetPropertyField(ref _position, value, "Position"); }

    [StorableProperty]
    public TimeTrackingPreset Preset { get => _preset; set => SetPropertyField(ref _preset, value, "Preset"); }

    [StorableProperty]
    public DateTime? Start { get => _start; set => SetPropertyField(ref _start, value, "Start"); }

    /// <summary>
    /// Null when Start is null. The start goes through RoundToNearestQuarterHour, while EndRounded
    /// passes the end to RoundUpToNearestQuarterHour instead.
    /// </summary>
    public DateTime? StartRounded
    {
      get
      {
        DateTime? start = null;
        if (Start.HasValue)
        {
          start = TimeTrackingController.RoundToNearestQuarterHour((DateTime)Start);
        }
        return start;
      }
    }

    [StorableProperty]
    public DateTime? End { get => _end; set => SetPropertyField(ref _end, value, "End"); }

    public DateTime? EndRounded
    {
      get
      {
        DateTime? end = null;
        if (End.HasValue)
        {
          end = TimeTrackingController.RoundUpToNearestQuarterHour((DateTime)End);
        }
        return end;
      }
    }

    [StorableProperty]
    public decimal MinutesBreak { get => _minutesBreak; set => SetPropertyField(ref _minutesBreak, value, "MinutesBreak"); }

    /// <summary>
    /// Whenever Start is set, each read recomputes the value and writes it straight into
    /// _minutesToCharge, bypassing SetPropertyField. Without Start the result is zero, so a value
    /// given to the setter is never read back.
    /// </summary>
    [StorableProperty]
    public decimal MinutesToCharge
    {
      get
      {
        if (Start.HasValue)
        {
          // A running entry is measured up to DateTime.Now. Otherwise End must have a value,
          // because casting an empty End throws.
          var end = IsRunning ? DateTime.Now : (DateTime)End;
          // The span is cut to whole minutes before the break is taken off, and only the start is
          // rounded: unrounded, 08:00 to 12:30 and 54 seconds with a 30-minute break gives 270 -
          // 30 = 240.
          if (DataCollection.CurrentInstance.IxriNoSettings.TimeTrackingRoundToQuarterHours)
          {
            _minutesToCharge = (int)(end - ((DateTime)StartRounded)).TotalMinutes - MinutesBreak;
          }
          else
          {
            _minutesToCharge = (int)(end - ((DateTime)Start)).TotalMinutes - MinutesBreak;
          }
          return _minutesToCharge;
        }
        return Decimal.Zero;
      }
      set => SetPropertyField(ref _minutesToCharge, value, "MinutesToCharge");
    }

    public decimal MinutesToChargeRounded
    {
      get
      {
        var minutes = 0M;
        // With quarter-hour rounding on, the break is taken off the span between the rounded start
        // and end, and no further rounding follows.
        if (DataCollection.CurrentInstance.IxriNoSettings.TimeTrackingRoundToQuarterHours && StartRounded.HasValue && EndRounded.HasValue)
        {
          minutes = (int)(((DateTime)EndRounded) - ((DateTime)StartRounded)).TotalMinutes - MinutesBreak;
        }
        else if (Start.HasValue && End.HasValue)
        {
          // Otherwise the raw span minus the break is rounded up to the next multiple of 15. For
          // 08:00 to 12:37 with a 30-minute break that is 247 minutes, and 247 / 15 ≈ 16.47 rounds
          // up to 17, giving 255. This branch uses End rather than the current time, so an entry
          // without End yields zero.
          minutes = (int)(((DateTime)End) - ((DateTime)Start)).TotalMinutes - MinutesBreak;
          minutes = Math.Ceiling(minutes / 15M) * 15;
        }
        return minutes;
      }
    }

    /// <summary>
    /// Plain division with no rounding, so 250 minutes gives about 4.1667 hours.
    /// </summary>
    public decimal HoursToCharge
    {
      get
      {
        return MinutesToCharge / 60M;
      }
    }

    public decimal HoursToChargeRounded
    {
      get
      {
        return MinutesToChargeRounded / 60M;
      }
    }

    [StorableProperty]
    public decimal CostsPerHour { get => _costsPerHour; set => SetPropertyField(ref _costsPerHour, value, "CostsPerHour"); }

    [StorableProperty]
    public decimal CostsTotal { get => _costsTotal; set => SetPropertyField(ref _costsTotal, value, "CostsTotal"); }

    [StorableProperty]
    public string Commentary { get => _commentary; set => SetPropertyField(ref _commentary, value, "Commentary"); }

    [StorableProperty]
    public bool IsCharged { get => _isCharged; set => SetPropertyField(ref _isCharged, value, "IsCharged"); }

    [StorableProperty]
    public bool IsReleased { get => _isReleased; set => SetPropertyField(ref _isReleased, value, "IsReleased"); }

    [StorableProperty]
    public bool IsRunning { get => _isRunning; set => SetPropertyField(ref _isRunning, value, "IsRunning"); }

    [StorableProperty]
    public bool IsArchived { get => _isArchived; set => SetPropertyField(ref _isArchived, value, "IsArchived"); }

    [StorableProperty]
    public bool IsPaid { get => _isPaid; set => SetPropertyField(ref _isPaid, value, "IsPaid"); }

    /// <summary>
    /// Neither summary member has a StorableProperty attribute, although both still set through
    /// SetPropertyField.
    /// </summary>
    public TimeTrackingSummary TimeTrackingSummary { get => _timeTrackingSummary; set => SetPropertyField(ref _timeTrackingSummary, value, "TimeTrackingSummary"); }
    public string SummaryHashcode { get => _summaryHashcode; set => SetPropertyField(ref _summaryHashcode, value, "SummaryHashcode"); }
    #endregion

    public TimeTracking()
    {
      // The N format gives 32 hexadecimal digits without hyphens, so every new instance starts
      // with its own Hashcode.
      Hashcode = Guid.NewGuid().ToString("N");
    }

    #region [ IExportable ]
    public string ExportName
    {
      get
      {
        // Translated through Configuration.Instance, not through the
        // DataCollection.CurrentInstance used elsewhere in this class.
        return Configuration.Instance.TranslationCollection.GetTranslation("TimeTracking");
      }
    }

    public object GetProperty(string key)
    {
      // Resolves the key through the GetPropertyByPath extension, without the rate, date and
      // boolean formatting that TimeRequest applies.
      return this.GetPropertyByPath(key);
    }

    public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
    {
      return String.Empty;
    }
    #endregion
  }
}
