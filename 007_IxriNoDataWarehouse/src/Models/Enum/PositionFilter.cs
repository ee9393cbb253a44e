/*
 * Defines a fixed set of translatable filter options for positions, numbered 0 to 16. Static
 * helpers return them through StaticTranslatableEnumCollection, either all of them or only those
 * whose numbers are given.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Enum;

public class PositionFilter : TranslatableEnum {
  /// <summary>
  /// Keeps each filter from GetObjects(null) whose NumericValue appears in numValues. The result
  /// follows the collection's order, not numValues' order, and a repeated number still yields one
  /// entry; an empty numValues gives an empty list. Contains runs once per filter, so a lazy
  /// numValues is enumerated again for each one.
  /// </summary>
  public static List<PositionFilter> GetObjects(IEnumerable<int> numValues) {
    return StaticTranslatableEnumCollection<PositionFilter>.GetObjects(null).Where(pt => numValues.Contains(pt.NumericValue)).ToList();
  }

  /// <summary>
  /// All registered filters, as a new list.
  /// </summary>
  public static List<PositionFilter> GetObjects() => StaticTranslatableEnumCollection<PositionFilter>.GetObjects();

  /// <summary>
  /// The static fields below are built through this constructor plus object initializers.
  /// </summary>
  public PositionFilter() { }

  /// <summary>
  /// Numbers run 0 to 16 without gaps. Since 0 is also an int's default, an instance made with the
  /// bare constructor shares HideChildren's number.
  /// </summary>
  public static PositionFilter HideChildren = new() { NumericValue = 0, TranslationKey = "CheckboxHideChildren" };

  public static PositionFilter ShowCriticalPosition = new() { NumericValue = 1, TranslationKey = "CheckboxShowCriticalPosition" };

  public static PositionFilter ShowOnlyFullyOrdered = new() { NumericValue = 2, TranslationKey = "CheckBoxOnlyFullyOrdered" };

  public static PositionFilter ShowOnlyNotFullyOrdered = new() { NumericValue = 3, TranslationKey = "CheckboxOnlyNotFullyOrdered" };

  public static PositionFilter ShowOldRevisions = new() { NumericValue = 4, TranslationKey = "CheckboxShowOldRevisions" };

  public static PositionFilter HideCrewPositions = new() { NumericValue = 5, TranslationKey = "CheckBoxHideCrewPositions" };

  public static PositionFilter HideTransportPositions = new() { NumericValue = 6, TranslationKey = "CheckBoxHideTransportPositions" };

  public static PositionFilter HideMaterialPositions = new() { NumericValue = 7, TranslationKey = "CheckBoxHideMaterialPositions" };

  public static PositionFilter HideHelperPositions = new() { NumericValue = 8, TranslationKey = "CheckBoxHideHelperPositions" };

  public static PositionFilter HideHiddenPrintout = new() { NumericValue = 9, TranslationKey = "CheckBoxHideHiddenPrintout" };

  public static PositionFilter HidePricesHiddenPrintout = new() { NumericValue = 10, TranslationKey = "CheckBoxHidePricesHiddenPrintout" };

  public static PositionFilter HidePackingListHiddenPrintout = new() { NumericValue = 11, TranslationKey = "CheckBoxHidePackingListHiddenPrintout" };

  public static PositionFilter HideUnincluded = new() { NumericValue = 12, TranslationKey = "CheckBoxHideUnincluded" };

  public static PositionFilter HideOptional = new() { NumericValue = 13, TranslationKey = "CheckBoxHideOptional" };

  public static PositionFilter ShowOnlyDifferingPlannedRuntime = new() { NumericValue = 14, TranslationKey = "CheckBoxShowOnlyDifferingPlannedRuntime" };

  public static PositionFilter HideFullyDisposed = new() { NumericValue = 15, TranslationKey = "HideFullyDisposed" };

  public static PositionFilter StatusSourceWarehouseNotOk = new() { NumericValue = 16, TranslationKey = "CheckboxStatusSourceWarehouseNotOK" };
}
