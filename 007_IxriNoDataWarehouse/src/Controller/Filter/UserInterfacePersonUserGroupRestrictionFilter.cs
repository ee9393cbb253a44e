/*
 * Filters the in-memory user interface restrictions by translated property text and by user group,
 * without a database query.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class UserInterfacePersonUserGroupRestrictionFilter
    {
        public static List<DataWarehouse.Models.Storable.UserInterfacePersonUserGroupRestriction> Filter(DataCollection dataCollection, DataWarehouse.Models.Storable.PersonUserGroup group = null,
            DataWarehouse.Models.Enum.OwnerType ownerType = null, string text = "")
        {
            // The full list is returned only when the text is empty and no group is given.
            if (string.IsNullOrEmpty(text) && group == null)
            {
                return dataCollection.UserInterfacePersonUserGroupRestrictions.ToList();
            }

            List<DataWarehouse.Models.Storable.UserInterfacePersonUserGroupRestriction> filter = dataCollection.UserInterfacePersonUserGroupRestrictions.ToList();

            // The text match ignores case. With empty text, every restriction that has an
            // ObjectProperty passes, so a group-only call still drops those without one.
            filter = filter.Where(r => r.ObjectProperty != null && r.ObjectProperty.TranslatedProperty.Contains(text, StringComparison.InvariantCultureIgnoreCase)).ToList();

            if (group != null)
            {
                return filter.Where(r => r.PersonUserGroup.Equals(group)).ToList();
            }

            return filter;
        }
    }
}
