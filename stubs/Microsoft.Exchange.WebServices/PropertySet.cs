// Stand-in for the EWS Managed API: property sets and the schema definitions named in them.
using System.Collections.Generic;

namespace Microsoft.Exchange.WebServices.Data
{
    public class PropertyDefinitionBase
    {
        internal PropertyDefinitionBase(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString()
        {
            return Name;
        }
    }

    public sealed class PropertySet
    {
        public static readonly PropertySet FirstClassProperties = new PropertySet();

        public PropertySet(params PropertyDefinitionBase[] additionalProperties)
        {
            Properties = new List<PropertyDefinitionBase>(additionalProperties ?? new PropertyDefinitionBase[0]);
        }

        public IList<PropertyDefinitionBase> Properties { get; }
    }

    /// <summary>
    /// ItemSchema and AppointmentSchema hold only these six definitions, each just a name. The EWS
    /// API defines many more, such as AppointmentSchema.IsAllDayEvent.
    /// </summary>
    public static class ItemSchema
    {
        public static readonly PropertyDefinitionBase Subject = new PropertyDefinitionBase("item:Subject");
        public static readonly PropertyDefinitionBase Body = new PropertyDefinitionBase("item:Body");
    }

    public static class AppointmentSchema
    {
        public static readonly PropertyDefinitionBase Start = new PropertyDefinitionBase("calendar:Start");
        public static readonly PropertyDefinitionBase End = new PropertyDefinitionBase("calendar:End");
        public static readonly PropertyDefinitionBase Location = new PropertyDefinitionBase("calendar:Location");
        public static readonly PropertyDefinitionBase RequiredAttendees = new PropertyDefinitionBase("calendar:RequiredAttendees");
    }
}
