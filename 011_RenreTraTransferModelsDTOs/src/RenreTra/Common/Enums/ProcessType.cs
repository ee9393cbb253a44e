namespace RenreTra.Common.Enums
{
    /// <summary>
    /// Transfer form of the translatable ProcessType: each member carries its NumericValue.
    /// </summary>
    public enum ProcessType
    {
        Undefined = 0,
        RentalProcess = 1,
        SellingProcess = 2,
        CharterProcess = 3,
        PurchaseProcess = 4,
        LetterProcess = 5,
        ServiceProcess = 6,
        InstallationProcess = 7,
        AbsenceProcess = 8,
        ManufacturingProcess = 10,
        InventoryProcess = 11
    }
}
