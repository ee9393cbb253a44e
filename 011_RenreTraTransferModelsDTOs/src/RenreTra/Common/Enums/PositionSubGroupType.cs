namespace RenreTra.Common.Enums
{
    /// <summary>
    /// Same members and numbers as IxriNo.DataWarehouse.Models.Storable.PositionSubGroupType.
    /// </summary>
    public enum PositionSubGroupType
    {
        Standard = 0,
        DownPayment = 1,
        AdditionalBooking = 2
    }
}
