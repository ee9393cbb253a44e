namespace IxriNo.DataWarehouse
{
    /// <summary>
    /// Hands out the DataCollection that DataCollection.CurrentInstance returns.
    /// </summary>
    public delegate DataCollection GetDataCollectionInstance();
}
