/*
 * Maps rows of the trades table to a named record with creation and change dates. Trades sort and
 * print by Name, and Clone copies only the Name.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
  [StorableClass(TableName = "trades", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged")]
  public class Trade : StorableBase, IComparable, ICloneable<Trade>
  {
    private string _name;
    #region [ Properties ]

    [StorableProperty]
    public string Name { get => _name; set => SetPropertyField(ref _name, value, "Name"); }

    /// <summary>
    /// Hides the base members only to bind them to the DateCreated and DateChanged columns named in
    /// StorableClass.
    /// </summary>
    [StorableProperty(ColumnOverrideName = "DateCreated")]
    public new DateTime Created { get => base.Created; set => base.Created = value; }

    [StorableProperty(ColumnOverrideName = "DateChanged")]
    public new DateTime Changed { get => base.Changed; set => base.Changed = value; }
    #endregion

    #region [ Computed Properties ]

    public void Clone(ref Trade clonedTrade)
    {
      clonedTrade.Name = Name;
    }
    #endregion

    #region [ Functions ]
    public override string ToString()
    {
      return Name;
    }
    #endregion

    #region [ IComparable ]
    /// <summary>
    /// String.Compare puts a null Name before any other name. obj must be a non-null Trade, or the
    /// cast or the member access throws.
    /// </summary>
    int IComparable.CompareTo(object obj)
    {
      Trade trade = (Trade)obj;
      return String.Compare(this.Name, trade.Name);
    }
    #endregion
  }
}
