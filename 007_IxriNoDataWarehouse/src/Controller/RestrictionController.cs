/*
 * Applies per-user-group UI restrictions to WPF elements. The extension overloads gather the
 * current user's restriction entries for an owner type and property from the current
 * DataCollection. The list overload reduces them to one restriction, and the last overload changes
 * the element. When groups disagree the most permissive wins: Visible, then Readonly, then Hidden.
 */
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using BCON = System.Windows.Controls;

namespace IxriNo.DataWarehouse.Controller
{
    public static class RestrictionController
    {
        /// <summary>
        /// Resolves the restriction without touching any element by passing a null element.
        /// </summary>
        public static InterfaceRestriction GetRestriction(OwnerType ownerType, string property)
        {
            return EnableRestrictionChecks(null, ownerType, property);
        }

        /// <summary>
        /// A set of properties counts as Hidden only when every property has a Hidden entry for one
        /// of the user's groups; other restriction kinds are ignored. With properties A and B and
        /// only A hidden, the list stays empty and null is returned. An empty property list counts
        /// as all hidden.
        /// </summary>
        public static InterfaceRestriction EnableRestrictionChecks(this FrameworkElement e, OwnerType ownerType, List<string> properties)
        {
            List<UserInterfacePersonUserGroupRestriction> currentUserRestrictions = new List<UserInterfacePersonUserGroupRestriction>();
            List<InterfaceRestriction> currentRestrictions = new List<InterfaceRestriction>();

            foreach (var group in DataCollection.CurrentInstance.CurrentUser.PersonUserGroups)
            {
                currentUserRestrictions.AddRange(DataCollection.CurrentInstance.UserInterfacePersonUserGroupRestrictions.Values.
                    Where(r => r.ObjectProperty != null
                    && r.PersonUserGroup != null
                    && r.PersonUserGroup.Hashcode == group.Hashcode
                    && r.ObjectProperty.OwnerType == ownerType 
                    && properties.Contains(r.ObjectProperty.Property) 
                    && r.Restriction == InterfaceRestriction.Hidden && !r.ObjectProperty.IsDeleted));
            }

            if (properties.All(p => currentUserRestrictions.Select(cur => cur.ObjectProperty.Property).Contains(p)))
            {
                currentRestrictions.Add(InterfaceRestriction.Hidden);
            }

            return EnableRestrictionChecks(e, currentRestrictions);
        }

        /// <summary>
        /// Collects every non-deleted entry for this property across all the user's groups;
        /// duplicates do not matter because only Contains is checked.
        /// </summary>
        public static InterfaceRestriction EnableRestrictionChecks(this FrameworkElement e, OwnerType ownerType, string property)
        {
            List<InterfaceRestriction> currentRestrictions = new List<InterfaceRestriction>();
            foreach (var group in DataCollection.CurrentInstance.CurrentUser.PersonUserGroups)
            {
                currentRestrictions.AddRange(DataCollection.CurrentInstance.UserInterfacePersonUserGroupRestrictions.Values.
                    Where(r => r.ObjectProperty != null 
                    && r.PersonUserGroup != null
                    && r.PersonUserGroup.Hashcode == group.Hashcode 
                    && r.ObjectProperty.OwnerType == ownerType 
                    && r.ObjectProperty.Property == property && !r.ObjectProperty.IsDeleted).Select(r => r.Restriction));
            }

            return EnableRestrictionChecks(e, currentRestrictions);
        }

        /// <summary>
        /// Returns null when no entry applies, leaving the element unchanged.
        /// </summary>
        public static InterfaceRestriction EnableRestrictionChecks(FrameworkElement e, List<InterfaceRestriction> currentRestrictions)
        {
            InterfaceRestriction restrictionToHandle = null;
            if (currentRestrictions.Contains(InterfaceRestriction.Visible))
            {
                restrictionToHandle = InterfaceRestriction.Visible;
            }
            else if (currentRestrictions.Contains(InterfaceRestriction.Readonly))
            {
                restrictionToHandle = InterfaceRestriction.Readonly;
            }
            else if (currentRestrictions.Contains(InterfaceRestriction.Hidden))
            {
                restrictionToHandle = InterfaceRestriction.Hidden;
            }

            if (restrictionToHandle != null && e != null)
            {
                EnableRestrictionChecks(e, restrictionToHandle);
            }
            return restrictionToHandle;
        }

        /// <summary>
        /// Visible changes nothing, so it does not undo a restriction applied earlier to the same
        /// element.
        /// </summary>
        public static void EnableRestrictionChecks(FrameworkElement e, InterfaceRestriction restriction)
        {
            if (restriction == InterfaceRestriction.Hidden)
            {
                e.Visibility = Visibility.Collapsed;

                if (e is BCON.TextBox textBox)
                {
                    textBox.Visibility = Visibility.Collapsed;
                }
                else if (e is BCON.ComboBox comboBox)
                {
                    comboBox.Visibility = Visibility.Collapsed;
                }
                else if (e is BCON.CheckBox checkBox)
                {
                    checkBox.Visibility = Visibility.Collapsed;
                }
                else if (e is BCON.Grid grid)
                {
                    grid.Visibility = Visibility.Collapsed;
                }
                else if (e is BCON.Expander expander)
                {
                    // An expander is collapsed like every element and also folded shut.
                    expander.IsExpanded = false;
                }
                else if(e is BCON.MenuItem menuItem)
                {
                    menuItem.Visibility = Visibility.Collapsed;
                }
            }

            if (restriction == InterfaceRestriction.Readonly)
            {
                if (e is BCON.TextBox textBox)
                {
                    textBox.IsReadOnly = true;
                }
                else if (e is BCON.ComboBox comboBox)
                {
                    comboBox.IsReadOnly = true;
                    comboBox.IsEnabled = false;
                }
                else if (e is BCON.CheckBox checkBox)
                {
                    checkBox.IsEnabled = false;
                }
                else if (e is BCON.Expander expander)
                {
                    // A read-only expander is opened, so its disabled content can still be seen.
                    expander.IsExpanded = true;
                }

                if (e is IReadOnlyUserControl userControl)
                {
                    userControl.IsReadOnly = true;
                }
                // Disables every read-only element, including types not handled above.
                e.IsEnabled = false;
            }

        }
    }
}
