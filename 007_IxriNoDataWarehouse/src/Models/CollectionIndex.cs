namespace IxriNo.DataWarehouse.Models
{
  /// <summary>
  /// One index of an IndexedCollection, named by the property path it is built over. A dirty
  /// index is rebuilt the next time it is read.
  /// </summary>
  public abstract class CollectionIndex
  {
    public string PropertyName { get; set; }

    public bool IsDirty { get; set; }
  }
}
