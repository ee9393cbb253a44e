/*
 * Maps rows of sys_objectproperties, each pairing an OwnerType with a property name and a
 * translation code. TranslatedProperty looks the code up in the current DataCollection
 * configuration and falls back to the raw Property. Sorting goes by the owner type's display name.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
  [StorableClass(TableName = "sys_objectproperties")]
  public class ObjectProperty : StorableBase, IComparable
  {
    private OwnerType _ownerType;
    private string _property;
    private string _translationCode;
    #region [ Properties ]

    [StorableProperty(ColumnOverrideName = "OwnerType")]
    public OwnerType OwnerType { get => _ownerType; set => SetPropertyField(ref _ownerType, value, "OwnerType"); }

    [StorableProperty]
    public string Property { get => _property; set => SetPropertyField(ref _property, value, "Property"); }

    [StorableProperty]
    public string TranslationCode { get => _translationCode; set => SetPropertyField(ref _translationCode, value, "TranslationCode"); }
    #endregion

    #region [ Computed Properties ]
    public string TranslatedProperty
    {
      get
      {
        // Every link of the chain is checked, so while the DataCollection instance, its
        // configuration or its translation collection is missing, the untranslated Property is
        // returned.
        if (DataCollection.CurrentInstance != null && DataCollection.CurrentInstance.Configuration != null && DataCollection.CurrentInstance.Configuration.TranslationCollection != null)
        {
          return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(TranslationCode);
        }
        return Property;
      }
      set
      {

      }
    }

    #endregion

    #region [ Functions ]
    public override string ToString()
    {
      return String.Empty;
    }
    #endregion

    #region [ IComparable ]
    /// <summary>
    /// Orders by OwnerType.DisplayName through String.Compare, so an owner shown as "Person" sorts
    /// before one shown as "Process". The argument must be an ObjectProperty with a non-null
    /// OwnerType, or the cast or the member access throws.
    /// </summary>
    int IComparable.CompareTo(object obj)
    {
      ObjectProperty properites = (ObjectProperty)obj;
      return String.Compare(OwnerType.DisplayName, properites.OwnerType.DisplayName);
    }
    #endregion
  }
}
