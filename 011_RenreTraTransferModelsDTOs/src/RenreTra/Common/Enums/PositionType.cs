namespace RenreTra.Common.Enums
{
    /// <summary>
    /// Transfer form of the translatable PositionType: each member carries its NumericValue.
    /// </summary>
    public enum PositionType
    {
        Article = 0,
        Text = 1,
        SubTotal = 2,
        Wrap = 3,
        SupplyArticle = 4,
        Fee = 5,
        Line = 6,
        ProjectFee = 7,
        DownPayment = 8,
        LatePaymentInterest = 9,
        DroppedArticle = 10,
        Insurance = 11,
        Service = 12,
        Discount = 13,
        FeePrePayment = 14,
        ReceivedArticle = 15,
        CaseArticle = 16,
        DeviceMovementRental = 17,
        // Helper kinds of the service that PositionDto.IsHelperPosition names; no local type maps to them.
        Container = 18,
        Expenditure = 19,
        Revenue = 20,
        Calculation = 21
    }
}
