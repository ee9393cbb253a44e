/*
 * Defines five working-day kinds, each with a NumericValue, a TranslationKey and a Priority. No
 * DisplayName is set, so ToString returns null and readable text comes only from
 * DisplayNameTranslated.
 */
using IxriNo.Core.Interfaces;
using IxriNo.Core.Storing.Attributes;
using System;

namespace IxriNo.Core.Models.Enum
{
  public class WorkingDayType : TranslatableEnum
  {
    public int Priority { get; set; }

    public static WorkingDayType Charged = new WorkingDayType { NumericValue = 0, TranslationKey = "WorkingDayTypeCharged", Priority = 3 };
    public static WorkingDayType Uncharged = new WorkingDayType { NumericValue = 1, TranslationKey = "WorkingDayTypeUncharged", Priority = 3 };
    /// <summary>
    /// Undefined takes 2 rather than 0 and has the lowest Priority. TranslatableEnumController
    /// still returns it, because its Undefined check covers other types only.
    /// </summary>
    public static WorkingDayType Undefined = new WorkingDayType { NumericValue = 2, TranslationKey = "WorkingDayTypeUndefined", Priority = 0 };
    public static WorkingDayType Picking = new WorkingDayType { NumericValue = 3, TranslationKey = "WorkingDayTypePicking", Priority = 1 };
    public static WorkingDayType Shipping = new WorkingDayType { NumericValue = 4, TranslationKey = "WorkingDayTypeShipping", Priority = 2 };
  }
}
