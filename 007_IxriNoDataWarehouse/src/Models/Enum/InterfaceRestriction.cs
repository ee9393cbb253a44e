/*
 * Defines the three interface restriction levels as shared static instances: Visible (0), Readonly
 * (1) and Hidden (2), each with its own translation key. Visible holds 0, the default value of an
 * int.
 */
using System;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class InterfaceRestriction : TranslatableEnum
    {
        public static InterfaceRestriction Visible = new InterfaceRestriction()
        {
            NumericValue = 0,
            TranslationKey = "InterfaceRestrictionVisible"
        };

        public static InterfaceRestriction Readonly = new InterfaceRestriction()
        {
            NumericValue = 1,
            TranslationKey = "InterfaceRestrictionReadonly"
        };

        public static InterfaceRestriction Hidden = new InterfaceRestriction()
        {
            NumericValue = 2,
            TranslationKey = "InterfaceRestrictionHidden"
        };
    }
}
