/*
 * Maps rows of the calendarentries table to objects that tie a Person and a Process to a
 * CalendarEntryId string. Each setter hands its field, the new value and the property name to
 * SetPropertyField from StorableBase rather than assigning directly.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
  [StorableClass(TableName = "calendarentries")]
  public class CalendarEntry : StorableBase
  {
    private Person _person;
    private Process _process;
    private string _calendarEntryId;
    #region [ Properties ]

    [StorableProperty]
    public Person Person { get => _person; set => SetPropertyField(ref _person, value, "Person"); }

    [StorableProperty]
    public Process Process { get => _process; set => SetPropertyField(ref _process, value, "Process"); }

    [StorableProperty]
    public string CalendarEntryId { get => _calendarEntryId; set => SetPropertyField(ref _calendarEntryId, value, "CalendarEntryId"); }
    #endregion
  }
}
